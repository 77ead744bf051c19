/*
 * Builds a 120-row sample table and gives it to one DataPrintControl, which a PropertyGrid filling
 * the form edits directly. Buttons along the bottom run the control's page setup, preview and
 * print jobs on that same instance.
 */
namespace Prinelix.DataPrintControl.Example {
    using System;
    using System.Data;
    using System.Windows.Forms;

    // A form that hosts one DataPrintControl with a sample table, a PropertyGrid to set its
    // properties, and buttons for its three jobs.
    public class ExampleForm : Form {

        private DataPrintControl printControl = new DataPrintControl();

        public ExampleForm() {
            Text = "DataPrintControl example";
            ClientSize = new System.Drawing.Size(420, 560);

            DataTable table = new DataTable("Sample");
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("City", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            table.Columns.Add("Quantity", typeof(int));
            table.Columns.Add("Notes", typeof(string));
            string[] cities = {"Leeds", "Lyon", "Porto", "Graz", "Turku"};
            // Cities cycle from index 1, so row 1 is Lyon and row 5 Leeds; price is i times 1.25
            // (row 4 is 5.00), and quantity runs 1 to 6, then 0 on every seventh row.
            for(int i=1; i<=120; i++) table.Rows.Add(i, "Item " + i, cities[i % cities.Length], i * 1.25m, i % 7, "Note for item " + i);
            printControl.DataTable = table;

            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = printControl;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            AddButton(buttons, "Page Setup", printControl.PageSetup);
            AddButton(buttons, "Print Preview", printControl.PrintPreview);
            AddButton(buttons, "Print", printControl.Print);

            // The Fill grid is added before the Bottom panel, so the panel docks first and the
            // grid takes only the space left above it.
            Controls.Add(grid);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Each button runs its job, and the button's text is the caption of any error box.
        /// </summary>
        private void AddButton(Control parent, string text, Action job) {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            // An exception the control throws is shown, and the form stays open.
            b.Click += delegate(object sender, EventArgs e) {
                try { job(); }
                catch(Exception ex) { MessageBox.Show(this, ex.Message, text); }
            };
            parent.Controls.Add(b);
        }

        [STAThread]
        public static void Main() {
            Application.Run(new ExampleForm());
        }
    }
}
