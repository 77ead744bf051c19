namespace Prinelix.DataPrintControl.Tests {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using Xunit;

    // A cell value that logs each time it is drawn, so a test sees which cells each page holds
    class Cell {
        public static List<string> Drawn = new List<string>();
        private string text;
        public Cell(string text) { this.text = text; }
        public override string ToString() { Drawn.Add(text); return text; }
    }

    // Runs the control's jobs as a program would, answering their dialogs from a WinForms timer.
    // Paper here is A4; under Mono the page counts see a smaller page than the print routines draw
    // into, so the inputs are chosen to give the same pages either way.
    public class DataPrintControlTests {

        private DataPrintControl control = new DataPrintControl();
        private List<string> dialogs = new List<string>();          // dialogs in the order answered
        private Func<Form, string> answer = f => "OK";              // sets a print or page-setup dialog, names its button
        private PreviewPageInfo[] previewShown;                     // the pages the preview dialog last showed
        private Image[] previewPages;                               // copies of their images
        private bool printFromPreview;                              // presses the preview's print button

        // A table whose cell "r,c" sits in row r, column c
        private static DataTable Table(int columns, int rows) {
            DataTable t = new DataTable("T");
            for(int c=0; c<columns; c++) t.Columns.Add("C" + c, typeof(object));
            for(int r=0; r<rows; r++) t.Rows.Add(Enumerable.Range(0, columns).Select(c => (object)new Cell(r + "," + c)).ToArray());
            return t;
        }

        // The cells of the given columns and rows, column by column
        private static List<string> Cells(int[] columns, int firstRow, int lastRow) {
            return columns.SelectMany(c => Enumerable.Range(firstRow, lastRow - firstRow + 1).Select(r => r + "," + c)).ToList();
        }

        private PrintDocument Doc {
            get { return (PrintDocument)typeof(DataPrintControl).GetField("pdoc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control); }
        }

        // Runs a job and returns the cells drawn on each page it printed or previewed
        private List<List<string>> Run(Action job) {
            List<List<string>> pages = new List<List<string>>();
            PrintDocument doc = Doc;
            PrintPageEventHandler log = (s, e) => {
                pages.Add(new List<string>(Cell.Drawn));
                Cell.Drawn.Clear();
                if(pages.Count >= 200) e.Cancel = true;    // a job that never ends fails instead of hanging
            };
            doc.PrintPage += log;
            Cell.Drawn.Clear();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            Stopwatch time = Stopwatch.StartNew();
            timer.Tick += delegate {
                foreach(Form f in new ArrayList(Application.OpenForms)) {
                    if(time.Elapsed.TotalSeconds < 30) Answer(f);
                    else { dialogs.Add("error"); f.Close(); }   // a job that hangs fails
                }
            };
            timer.Start();
            try { job(); }
            finally { timer.Stop(); doc.PrintPage -= log; }
            Assert.DoesNotContain("error", dialogs);
            return pages;
        }

        private void Answer(Form f) {
            if(f is UnlicensedDialog) { dialogs.Add("purchase"); f.Close(); }
            else if(f.Text == "Error") { dialogs.Add("error"); f.Close(); }   // Mono's report of an exception in a page
            else if(f is PrintPreviewDialog) {
                PreviewPageInfo[] shown = (PreviewPageInfo[])typeof(PrintPreviewControl).GetField("page_infos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(((PrintPreviewDialog)f).PrintPreviewControl);
                if(shown == null || shown == previewShown) return;  // until this job's pages are shown
                previewShown = shown;
                previewPages = shown.Select(p => (Image)new Bitmap(p.Image)).ToArray();
                dialogs.Add("preview");
                if(printFromPreview) ((PrintPreviewDialog)f).Document.Print();   // what .NET's print button calls; Mono's does nothing
                f.Close();
            }
            else if(f.Text == "Print" || f.Text == "Page Setup") {
                dialogs.Add(f.Text);
                string button = answer(f);
                Controls(f).OfType<Button>().First(b => b.Text == button).PerformClick();
            }
        }

        private static IEnumerable<Control> Controls(Control parent) {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] {c}.Concat(Controls(c)));
        }

        [Fact]
        public void PreviewAsRecordsShowsOneRecordPerPageAndItsPrintButtonPrintsThemAgain() {
            control.DataTable = Table(3, 4);
            printFromPreview = true;
            List<List<string>> pages = Run(control.PrintPreview);
            List<string>[] records = Enumerable.Range(0, 4).Select(r => Cells(new[] {0, 1, 2}, r, r)).ToArray();
            Assert.Equal(records.Concat(records), pages);
        }

        [Fact]
        public void PreviewAsGridRunsColumnGroupsAcrossThenRowBlocksDown() {
            // Two 210-wide columns fit across the page, so five take three groups; 52 rows fit down.
            control.DataTable = Table(5, 60);
            control.PrintType = DataPrintControl.PrintTypes.Grid;
            foreach(Column c in control.Columns) c.Width = 210;
            List<List<string>> pages = Run(control.PrintPreview);
            Assert.Equal(new[] {Cells(new[] {0, 1}, 0, 51), Cells(new[] {2, 3}, 0, 51), Cells(new[] {4}, 0, 51), Cells(new[] {0, 1}, 52, 59), Cells(new[] {2, 3}, 52, 59), Cells(new[] {4}, 52, 59)}, pages);
        }

        [Fact]
        public void PrintWithPageRangePrintsThosePagesToThePrinter() {
            // Left-out columns take no room, so each record still fills one page
            control.DataTable = Table(45, 6);
            foreach(Column c in control.Columns.Skip(2)) c.Include = false;
            string from = "3", to = "4";
            answer = f => {
                Controls(f).OfType<RadioButton>().First(b => b.Text == "Pa&ges").Checked = true;
                TextBox[] range = Controls(f).OfType<TextBox>().Where(t => t.Parent.Text == "Print range").ToArray();
                range[0].Text = from;
                range[1].Text = to;
                return "OK";
            };
            DateTime start = DateTime.Now.AddSeconds(-1);
            List<List<string>> pages = Run(control.Print);
            Assert.Equal(new[] {Cells(new[] {0, 1}, 2, 2), Cells(new[] {0, 1}, 3, 3)}, pages);
            Assert.Equal(2, PrintedPdfPages(start));
            // Grid: without margins the page is 827 wide and 63 rows deep (under Mono too). The
            // first two columns fit and the third is left out, so page 2 holds their next rows.
            Doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            control.DataTable = Table(3, 70);
            control.PrintType = DataPrintControl.PrintTypes.Grid;
            control.Columns[0].Width = 500;
            control.Columns[2].Width = 300;
            control.Columns[2].Include = false;
            from = to = "2";
            Assert.Equal(new[] {Cells(new[] {0, 1}, 63, 69)}, Run(control.Print));
        }

        // Pages of the PDF file that the stand-in printer writes for a job started at or after start
        private static int PrintedPdfPages(DateTime start) {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            for(int i=0; i<120; i++, Thread.Sleep(500)) {
                if(!Directory.Exists(dir)) continue;
                foreach(FileInfo pdf in new DirectoryInfo(dir).GetFiles("*.pdf").Where(p => p.LastWriteTime >= start)) {
                    ProcessStartInfo info = new ProcessStartInfo("pdfinfo", "\"" + pdf.FullName + "\"");
                    info.UseShellExecute = false;
                    info.RedirectStandardOutput = true;
                    Match pages = Regex.Match(Process.Start(info).StandardOutput.ReadToEnd(), @"Pages:\s+(\d+)");
                    if(pages.Success) return int.Parse(pages.Groups[1].Value);
                }
            }
            return 0;
        }

        [Fact]
        public void PageSetupLandscapeWidensTheFollowingPages() {
            control.DataTable = Table(2, 5);
            control.PrintType = DataPrintControl.PrintTypes.Grid;
            foreach(Column c in control.Columns) c.Width = 400;
            Assert.Equal(Cells(new[] {0}, 0, 4), Run(control.PrintPreview)[0]);
            answer = f => { Controls(f).OfType<RadioButton>().First(b => b.Name == "radio_landscape").Checked = true; return "OK"; };
            Run(control.PageSetup);
            Assert.Equal(Cells(new[] {0, 1}, 0, 4), Run(control.PrintPreview)[0]);
        }

        [Fact]
        public void EachDataSourcePrintsItsRows() {
            DataSet set = new DataSet();
            set.Tables.Add(Table(1, 3));
            control.DataSet = set;
            control.TableName = "T";
            Assert.Equal(3, Run(control.PrintPreview).Count);
            control.DataTable = Table(1, 2);
            Assert.Equal(2, Run(control.PrintPreview).Count);
            DataTable t = Table(1, 5);
            t.Columns.Add("N", typeof(int));
            for(int r=0; r<5; r++) t.Rows[r]["N"] = r;
            control.DataView = new DataView(t, "N >= 3", "", DataViewRowState.CurrentRows);
            Assert.Equal(new[] {Cells(new[] {0}, 3, 3), Cells(new[] {0}, 4, 4)}, Run(control.PrintPreview));
        }

        [Fact]
        public void ColumnsIncludeAndWidthAreUsed() {
            control.DataTable = Table(3, 2);
            control.Columns[1].Include = false;
            Assert.Equal(new[] {Cells(new[] {0, 2}, 0, 0), Cells(new[] {0, 2}, 1, 1)}, Run(control.PrintPreview));
            // Grid: a 600-wide column leaves no room for the next one on the page, and the rows
            // move on after the last included column
            control.DataTable = Table(3, 60);
            control.PrintType = DataPrintControl.PrintTypes.Grid;
            control.Columns[0].Width = 600;
            control.Columns[2].Include = false;
            control.Columns[2].Width = 600;   // a left-out column adds no group
            Assert.Equal(new[] {Cells(new[] {0}, 0, 51), Cells(new[] {1}, 0, 51), Cells(new[] {0}, 52, 59), Cells(new[] {1}, 52, 59)}, Run(control.PrintPreview));
            // Records: a left-out column after a full page of included ones adds no page. Without
            // margins, the page counts and the drawing see the same 64 rows, under Mono too.
            Doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            control.DataTable = Table(65, 2);
            control.PrintType = DataPrintControl.PrintTypes.Records;
            control.Columns[64].Include = false;
            int[] included = Enumerable.Range(0, 64).ToArray();
            Assert.Equal(new[] {Cells(included, 0, 0), Cells(included, 1, 1)}, Run(control.PrintPreview));
            // Grid: a column that would cross the page's right edge starts the next group
            control.DataTable = Table(2, 2);
            control.PrintType = DataPrintControl.PrintTypes.Grid;
            control.Columns[0].Width = 300;
            control.Columns[1].Width = 600;
            Assert.Equal(new[] {Cells(new[] {0}, 0, 1), Cells(new[] {1}, 0, 1)}, Run(control.PrintPreview));
        }

        [Fact]
        public void ColumnAlignmentMovesTheValue() {
            control.DataTable = Table(1, 1);
            control.PageHeader = "";
            control.PageFooter = "";
            control.NumberPages = false;
            control.PrintGridLines = false;
            Run(control.PrintPreview);
            int left = RightmostInkOfFirstRow(previewPages[0]);
            control.Columns[0].Alignment = DataAlignments.Right;
            Run(control.PrintPreview);
            Assert.True(RightmostInkOfFirstRow(previewPages[0]) > left + 50);
        }

        // The rightmost dark pixel in the band of the first printed row (below the top margin)
        private static int RightmostInkOfFirstRow(Image page) {
            Bitmap b = (Bitmap)page;
            for(int x=b.Width-1; x>=0; x--)
                for(int y=0; y<b.Height*12/100; y++) if(b.GetPixel(x, y).R < 128) return x;
            return -1;
        }

        [Fact]
        public void NumberPagesOffPrintsTheSamePages() {
            control.DataTable = Table(3, 60);
            foreach(DataPrintControl.PrintTypes type in new[] {DataPrintControl.PrintTypes.Records, DataPrintControl.PrintTypes.Grid}) {
                control.PrintType = type;
                control.NumberPages = true;
                List<List<string>> numbered = Run(control.PrintPreview);
                control.NumberPages = false;
                Assert.Equal(numbered, Run(control.PrintPreview));
            }
        }

        [Fact]
        public void AnyLicenceKeyStaysUnlicensedAndEachJobAsksToPurchaseFirst() {
            control.LicenceKey = "ANY-KEY-1234";
            Assert.False(control.Licensed);
            control.DataTable = Table(1, 1);
            answer = f => "Cancel";
            Run(control.PageSetup);
            Run(control.Print);
            Run(control.PrintPreview);
            Assert.Equal(new[] {"purchase", "Page Setup", "purchase", "Print", "purchase", "preview"}, dialogs);
        }

        [Fact]
        public void JobsRefuseAnIncompleteSetup() {
            DataSet set = new DataSet();
            set.Tables.Add(Table(1, 1));
            Run(() => {
                Assert.Equal("No data source property set", Assert.Throws<Exception>(() => control.PrintPreview()).Message);
                control.DataSet = set;
                Assert.Equal("DataSet property set without value for TableName", Assert.Throws<Exception>(() => control.Print()).Message);
                Assert.Equal("TableName is invalid", Assert.Throws<Exception>(() => control.TableName = "U").Message);
                control.TableName = "T";
                control.Columns[0].Include = false;
                Assert.Equal("All Column.Include properties set to false", Assert.Throws<Exception>(() => control.PrintPreview()).Message);
            });
            // Only the last gets past the data-source checks to the purchase dialog
            Assert.Equal(new[] {"purchase"}, dialogs);
        }

        [Fact]
        public void PageNumberFormatTakesOneOrTwoPlaceholders() {
            MethodInfo text = typeof(DataPrintControl).GetMethod("GetPageNumberString", BindingFlags.NonPublic | BindingFlags.Instance);
            control.PageNumberFormat = "#";
            Assert.Equal("3", text.Invoke(control, new object[] {3, 12}));
            control.PageNumberFormat = "Page # of #";
            Assert.Equal("Page 3 of 12", text.Invoke(control, new object[] {3, 12}));
            Assert.Throws<Exception>(() => control.PageNumberFormat = "Page");
            Assert.Throws<Exception>(() => control.PageNumberFormat = "# # #");
            Assert.Equal("Page # of #", control.PageNumberFormat);
        }

        [Fact]
        public void EachDataSourceSetterClearsTheOthers() {
            DataSet set = new DataSet();
            set.Tables.Add(Table(1, 1));
            control.TableName = "T";
            control.DataSet = set;
            Assert.Equal("T", control.TableName);
            control.DataView = new DataView(Table(1, 1));
            Assert.Null(control.DataSet);
            Assert.Equal("", control.TableName);
            control.DataTable = Table(1, 1);
            Assert.Null(control.DataView);
            control.DataSet = set;
            Assert.Null(control.DataTable);
        }
    }
}
