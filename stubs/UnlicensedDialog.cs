// Stand-in for the maker's purchase prompt, which can't be had here: a plain modal form that
// shows the product title and the three prices it is given, with an OK button that closes it.
namespace Prinelix.DataPrintControl {
    using System.Windows.Forms;

    public class UnlicensedDialog : Form {

        public UnlicensedDialog(string productName, string productTitle, string price1, string price2, string price3) {
            Text = productName;
            Label info = new Label();
            info.Dock = DockStyle.Fill;
            info.Text = productTitle + " is not licensed.\n\nPrices: " + price1 + ", " + price2 + ", " + price3;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.DialogResult = DialogResult.OK;
            Controls.Add(info);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new System.Drawing.Size(300, 120);
        }
    }
}
