namespace Prinelix.DataPrintControl {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing.Printing;
    using System.Data;
    
    // Class for printing a DataTable or DataView
    [ToolboxBitmap(typeof(DataPrintControl))]
    public class DataPrintControl : System.ComponentModel.Component {
        
        // Create the dialog types
        private PrintDialog pdlg = null;
        private PageSetupDialog psudlg = null;
        private PrintPreviewDialog pprev = null;
        private PrintDocument pdoc = null;

        // Current print position
        private int CurrentColumn;
        private int CurrentRow;
        private int PageNumber;

        // Fonts
        private Font m_DataFont;
        private Font m_ColumnNameFont;
        private Font m_HeaderAndFooterFont;

        // Collection of columns to print
        private ColumnCollection m_Columns;

        // Licence checker
        private Licensing Licence;
        
        private System.ComponentModel.Container components = null;

        // Data table or data view object
        private DataTable m_DataTable = null;
        private DataSet m_DataSet = null;
        private DataView m_DataView = null;
        private string m_TableName = "";

        // Table and view objects
        private DataTable table = null;
        private DataView dataview = null;

        // Print options
        private string m_PageHeader = "[Page Header text]";    // String for page header - null string for none
        private string m_PageFooter = "[Page Footer text]";    // String for page footer - null string for none
        private bool m_NumberPages = true;                           // Indicates whether pages should be numbered
        public enum PageHeaderAndFooterLocations {Left, Center, Right}   // Create an enumeration for header and footer location
        private PageHeaderAndFooterLocations m_PageHeaderLocation = PageHeaderAndFooterLocations.Center;
        private PageHeaderAndFooterLocations m_PageFooterLocation = PageHeaderAndFooterLocations.Center;
        public enum PageNumberLocations {TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight}   // Create an enumeration for page number location
        private PageNumberLocations m_PageNumberLocation = PageNumberLocations.BottomRight;
        public enum PrintTypes { Grid, Records }                  // Create an enumeration for the kind of print
        private PrintTypes m_PrintType = PrintTypes.Records;

        // Private variables
        private int m_RowHeight = 17;                   // Row height
        private int m_DefaultColumnWidth = 100;         // Default width of columns
        private int m_RecordsPrintTypeColumnNameWidth = 100;       // Width of column name when PrintType=Records
        private int m_RecordsPrintTypeDataWidth = 200;             // Width of data when PrintType=Records
        private bool m_PrintGridLines = true;         // Specifies whether grid lines should be printed
        private Color m_ColumnNameBackColor = Color.White;
        private Color m_ColumnNameTextColor = Color.Black;
        private Color m_DataTextColor = Color.Black;
        private Color m_GridLineColor = Color.Black;
        private Color m_PageHeaderAndFooterColor = Color.Black;
        private string m_PageNumberFormat = "Page # of #";  // '#'s represent the page numbers
        private int NumberOfPages = 0;                // Total number of pages - updated each time print proc is called
        private bool RecordsPrintTypeTwoPagesAcross = false;       // Used when PrintType = Records and a column name and its data don't fit across one page - set by CalculateNumberOfPages
        private int RecordsPrintTypeTwoPagesAcrossPage = 1;       // Used when RecordsPrintTypeTwoPagesAcross is set - 1 for the page of names, 2 for the page of data
        
        /// <summary>
        /// Create objects
        /// </summary>
        public DataPrintControl() {
            // The print document is created first because every dialog below is bound to it, and
            // its PrintPage event drives all page drawing.
            InitializeComponent();

            pdoc = new PrintDocument();
            pdoc.PrintPage += new PrintPageEventHandler(this.pdoc_PrintPage);
            pdoc.EndPrint += new PrintEventHandler(this.pdoc_EndPrint);

            // create dialog box to allow user to select printer and pages to print
            pdlg = new PrintDialog();
            pdlg.AllowPrintToFile = false;
            pdlg.Document = pdoc;
            pdlg.AllowSomePages = true;
            // Sharing the document's PrinterSettings means the page range chosen in the print
            // dialog is the same FromPage/ToPage that pdoc_PrintPage reads.
            pdlg.PrinterSettings = pdoc.PrinterSettings;
            
            // create dialog box to allow user to define page setup
            psudlg = new PageSetupDialog();
            // Binding the page setup dialog to the document makes its PageSettings the document's
            // default page settings. CalculateNumberOfPages and ShiftColumnAndRowNumbersByOnePage
            // read page size and margins from this dialog, so the counts follow whatever the user
            // picks here.
            psudlg.Document = pdoc;
            
            // create print preview dialog
            pprev = new PrintPreviewDialog();
                pprev.AutoScrollMargin = new System.Drawing.Size(0, 0);
                pprev.AutoScrollMinSize = new System.Drawing.Size(0, 0);
                pprev.ClientSize = new System.Drawing.Size(400, 300);
                pprev.Document = pdoc;
                pprev.Enabled = true;
                pprev.Location = new System.Drawing.Point(266, 28);
                pprev.MaximumSize = new System.Drawing.Size(0, 0);
                pprev.Name = "pprev";
                pprev.Opacity = 1;
                pprev.TransparencyKey = System.Drawing.Color.Empty;
                pprev.Visible = false;
            
            // Set fonts
            m_DataFont = new Font("Microsoft Sans Serif", 8.25f);
            m_HeaderAndFooterFont = new Font("Microsoft Sans Serif", 8.25f);
            m_ColumnNameFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);

            // Initialize columns collection
            m_Columns = new ColumnCollection();
            
            // Licence key checker and RAD form check
            if (Licence == null) Licence =new Licensing(12,"DataPrintControl",DesignMode);
        }
        
        /// <summary>
        /// Print procedure
        /// </summary>
        private void pdoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Hand off printing to sub-routine according to the print type
            if(m_PrintType == PrintTypes.Grid) PrintPageAsGrid(e);
            else if (m_PrintType == PrintTypes.Records) PrintPageAsRecords(e);
            // A ToPage of 0 means no upper bound was set, so printing runs to the last calculated
            // page.
            int ToPage;
            if(pdoc.PrinterSettings.ToPage == 0) ToPage = NumberOfPages;
            else ToPage = pdoc.PrinterSettings.ToPage;
            // This overrides the HasMorePages value set by the sub-routine just called. Those
            // sub-routines advance PageNumber once for every page drawn, whether or not pages are
            // numbered.
            if(PageNumber <= ToPage) e.HasMorePages = true;
            else e.HasMorePages = false;
        }

        /// <summary>
        /// Returns the print position to the first page when a run ends, so the print button of the
        /// preview window prints the document from its start.
        /// </summary>
        private void pdoc_EndPrint(object sender, PrintEventArgs e) {
            CurrentColumn = 0;
            CurrentRow = 0;
            PageNumber = 1;
        }

        /// <summary>
        /// Container for designer-added child components, released by Dispose.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Releases the designer container, the dialogs and the print document. The fonts are not
        /// disposed here, as a caller may have handed them in through the font properties.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if(components != null) {
                    components.Dispose();
                }
                pdlg.Dispose();
                psudlg.Dispose();
                pprev.Dispose();
                pdoc.Dispose();
            }
            base.Dispose(disposing);
        }

        // Property to set data to print
        [CategoryAttribute("Data")]
        [DescriptionAttribute("DataSet object containing data to print. TableName must also be set.")]
        [DefaultValue(null)]
        public DataSet DataSet {
            // Each data-source setter clears the other two sources, so SetTableOrView only ever
            // sees one of them. The DataSet setter keeps TableName, so TableName can be set before
            // or after the DataSet.
            set {
                m_DataTable = null;
                m_DataView = null;
                m_DataSet = value;
                SetTableOrView();
            }
            get {
                return m_DataSet;
            }
        }
        [CategoryAttribute("Data")]
        [DescriptionAttribute("DataTable object containing data to print")]
        [DefaultValue(null)]
        public DataTable DataTable {
            set {
                // A DataTable or DataView source does not use TableName, so it is cleared. If a
                // DataSet is assigned later, TableName must be set again.
                m_TableName = "";
                m_DataSet = null;
                m_DataView = null;
                m_DataTable = value;
                SetTableOrView();
            }
            get {
                return m_DataTable;
            }
        }
        [CategoryAttribute("Data")]
        [DescriptionAttribute("DataView object containing data to print")]
        [DefaultValue(null)]
        public DataView DataView {
            set {
                m_TableName = "";
                m_DataSet = null;
                m_DataTable = null;
                m_DataView = value;
                SetTableOrView();
            }
            get {
                return m_DataView;
            }
        }
        // Name of table to access
        [CategoryAttribute("Data")]
        [DescriptionAttribute("The name of the table to print. Must be set if the DataSet property is used")]
        [DefaultValue("")]
        public string TableName {
            set {
                m_TableName = value;
                // With no DataSet assigned, SetTableOrView does nothing for the table name and the
                // value is only stored. An unknown name on a DataSet throws "TableName is
                // invalid".
                SetTableOrView();
            }
            get {
                return m_TableName;
            }
        }

        // Licence key
        [CategoryAttribute("Behavior")]
        [DescriptionAttribute("Enter the key supplied when control is purchased to enable full functionality")]
        [DefaultValue("")]
        public string LicenceKey {
            set 
            {
                if (Licence == null) Licence =new Licensing(12,"DataPrintControl",DesignMode);
                // DesignMode is refreshed on every set because the value captured in the
                // constructor was taken before the component was sited.
                Licence.DesignMode = DesignMode;
                Licence.LicenceKey=value;
            }
            get { 
                if (Licence == null) Licence =new Licensing(12,"DataPrintControl",DesignMode);
                return Licence.LicenceKey; 
            }
        }

        [CategoryAttribute("Behavior")]
        [DescriptionAttribute("Indicates whether this control is licensed")]
        public bool Licensed {
            // Licence is created in the constructor, so this getter never sees null.
            get {return Licence.Licensed;}
        }

        // Collection of Column objects
        [CategoryAttribute("Data")]
        [DescriptionAttribute("Collection of Column objects, one for each column in the data source")]
        public ColumnCollection Columns {
            get {return m_Columns;}
        }

        // Print options:
        //      -   Page header string
        //      -   Footer string
        //      -   Page number
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Text appearing at the top of each page")]
        [DefaultValue("[Page Header text]")]
        public string PageHeader {
            set {m_PageHeader = value;}
            get {return m_PageHeader;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Text appearing at the bottom of each page")]
        [DefaultValue("[Page Footer text]")]
        public string PageFooter {
            set {m_PageFooter = value;}
            get {return m_PageFooter;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Specifies whether pages will be numbered")]
        [DefaultValue(true)]
        public bool NumberPages {
            set {m_NumberPages = value;}
            get {return m_NumberPages;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Location of page header text")]
        [DefaultValue(PageHeaderAndFooterLocations.Center)]
        public PageHeaderAndFooterLocations PageHeaderLocation {
            set {m_PageHeaderLocation = value;}
            get {return m_PageHeaderLocation;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Location of page footer text")]
        [DefaultValue(PageHeaderAndFooterLocations.Center)]
        public PageHeaderAndFooterLocations PageFooterLocation {
            set {m_PageFooterLocation = value;}
            get {return m_PageFooterLocation;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Location of page numbers")]
        [DefaultValue(PageNumberLocations.BottomRight)]
        public PageNumberLocations PageNumberLocation {
            set {m_PageNumberLocation = value;}
            get {return m_PageNumberLocation;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("The type of print")]
        [DefaultValue(PrintTypes.Records)]
        public PrintTypes PrintType {
            set {m_PrintType = value;}
            get {return m_PrintType;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Height of rows")]
        [DefaultValue(17)]
        public int RowHeight {
            set {
                // Values below 1 are clamped to 1. The page calculations divide the available
                // height by the row height, so it must never be zero.
                if(value<1) m_RowHeight = 1;
                else m_RowHeight = value;
            }
            get {return m_RowHeight;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Default width of columns when printed as a grid")]
        [DefaultValue(100)]
        public int DefaultColumnWidth {
            set {
                // Clamped to 1 for the same reason as RowHeight. This width is only used when
                // Columns is rebuilt from a data source.
                if(value<1) m_DefaultColumnWidth = 1;
                else m_DefaultColumnWidth = value;
            }
            get {return m_DefaultColumnWidth;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Width of data when printed as records")]
        [DefaultValue(200)]
        public int DataWidthRecordsPrintType {
            set {
                if(value<1) m_RecordsPrintTypeDataWidth = 1;
                else m_RecordsPrintTypeDataWidth = value;
            }
            get {return m_RecordsPrintTypeDataWidth;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Width of column names when printed as records")]
        [DefaultValue(100)]
        public int ColumnNameWidthRecordsPrintType {
            set {
                if(value<1) m_RecordsPrintTypeColumnNameWidth = 1;
                else m_RecordsPrintTypeColumnNameWidth = value;
            }
            get {return m_RecordsPrintTypeColumnNameWidth;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Specifies whether grid lines will be printed")]
        [DefaultValue(true)]
        public bool PrintGridLines {
            set {m_PrintGridLines = value;}
            get {return m_PrintGridLines;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Formatting string for page numbers. Must include 1 or 2 # characters which are placeholders for the page number and the total number of pages.")]
        [DefaultValue("Page # of #")]
        public string PageNumberFormat {
            set {
                // A null value throws NullReferenceException when Length is read. The only check
                // is the count of '#' characters; everything else in the string is printed as it
                // stands.
                int Counter = 0;
                for(int i=0; i<value.Length; i++) if(value[i] == '#') Counter++;
                // GetPageNumberString depends on this rule. It always replaces the first '#' and
                // replaces a second only if one exists, so one or two placeholders are the only
                // forms it can handle.
                if(Counter<1 || Counter>2) throw new Exception("PageNumberFormat must contain 1 or 2 # characters");
                m_PageNumberFormat = value;
            }
            get {return m_PageNumberFormat;}
        }

        // Fonts
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Font used to print data")]
        public Font DataFont {
            set {m_DataFont = value;}
            get {return m_DataFont;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Font used to print column names")]
        public Font ColumnNameFont {
            set {m_ColumnNameFont = value;}
            get {return m_ColumnNameFont;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Font used to print headers and footers")]
        public Font HeaderAndFooterFont {
            set {m_HeaderAndFooterFont = value;}
            get {return m_HeaderAndFooterFont;}
        }

        // Colors
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("The background color of column names")]
        public Color ColumnNameBackColor{
            set {m_ColumnNameBackColor = value;}
            get {return m_ColumnNameBackColor;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Color of the column name text")]
        public Color ColumnNameTextColor {
            set {m_ColumnNameTextColor = value;}
            get {return m_ColumnNameTextColor;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Color of the data text")]
        public Color DataTextColor {
            set {m_DataTextColor = value;}
            get {return m_DataTextColor;}
        }
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Color of the grid lines")]
        public Color GridLineColor {
            set {m_GridLineColor = value;}
            get {return m_GridLineColor;}
        }        
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("Color of page header and footer text")]
        public Color PageHeaderAndFooterColor {
            set {m_PageHeaderAndFooterColor = value;}
            get {return m_PageHeaderAndFooterColor;}
        }
        
        // Method to show format dialog
        public void PageSetup() {
            SetLicensedFunctionality();
            psudlg.ShowDialog();
        }
        
        // Method to show Print Preview
        public void PrintPreview() {
            // Both checks run before the licence prompt and before the page count, so an
            // unconfigured control throws without showing any dialog.
            if(m_DataSet != null && m_TableName == "") throw new Exception("DataSet property set without value for TableName");
            if(m_DataSet == null && m_DataTable == null && m_DataView == null) throw new Exception("No data source property set");
                
            SetLicensedFunctionality();
            
            // This can throw when every column is excluded. When NumberOfPages is 0, for example
            // with no rows, preview is skipped silently.
            CalculateNumberOfPages();
            if(NumberOfPages > 0) {
                
                // Set the page print details
                CurrentColumn = 0;
                // Print state is reset so the preview renders from the first page. The preview
                // never applies the print dialog's FromPage, so it always starts at page 1.
                CurrentRow = 0;
                PageNumber = 1;
                
                // Set the page range in the dialog to all pages
                pdlg.PrinterSettings.MinimumPage = 1;
                // The range is reset to every page before each run, so a range left over from a
                // previous job is discarded.
                pdlg.PrinterSettings.MaximumPage = NumberOfPages;
                pdlg.PrinterSettings.FromPage = 1;
                pdlg.PrinterSettings.ToPage = NumberOfPages;

                // Print
                pprev.ShowDialog();

            }            
        }
        
        // Method to print
        public void Print() {
            if(m_DataSet != null && m_TableName == "") throw new Exception("DataSet property set without value for TableName");
            if(m_DataSet == null && m_DataTable == null && m_DataView == null) throw new Exception("No data source property set");

            SetLicensedFunctionality();

           // Show print dialog
            CalculateNumberOfPages();
            if(NumberOfPages > 0) {
                
                // Set the page print details
                CurrentColumn = 0;
                CurrentRow = 0;
                PageNumber = 1;
                
                // Set the page range in the dialog to all pages
                pdlg.PrinterSettings.MinimumPage = 1;
                pdlg.PrinterSettings.MaximumPage = NumberOfPages;
                pdlg.PrinterSettings.FromPage = 1;
                pdlg.PrinterSettings.ToPage = NumberOfPages;
                
                // Print
                if(pdlg.ShowDialog() == DialogResult.OK) {
                    
                    // Shift the column/row variables to the from page
                    PageNumber = pdlg.PrinterSettings.FromPage;
                    // ShiftColumnAndRowNumbersByOnePage must move the state exactly as one drawn
                    // page would. If its arithmetic diverges from
                    // PrintPageAsGrid/PrintPageAsRecords, the first printed page starts at the
                    // wrong data.
                    for(int i=1; i<pdlg.PrinterSettings.FromPage; i++) ShiftColumnAndRowNumbersByOnePage();
                    
                    pdoc.Print();
                }
            }            
        }

        private void SetLicensedFunctionality() {
            // In the unlicensed state a modal purchase dialog blocks before every PageSetup, Print
            // and PrintPreview.
            if(!Licence.Licensed) ShowPurchaseMessage();
        }

        private void ShowPurchaseMessage() {
            UnlicensedDialog ld = new UnlicensedDialog("DataPrintControl", "Data Print Control 2.0", "39.95", "19.95", "29.95");
            ld.ShowDialog();
        }

        // Function to build Column Collection from DataTable object
        private void PopulateColumnsFromTable() {
            // Rebuilding the collection discards any Include, Width or Alignment values set on the
            // previous Column objects. Column properties must therefore be set after the data
            // source is assigned. The position i is the column's ordinal in the table.
            if(table != null) {
                m_Columns.Clear();
                int i = 0;
                foreach(DataColumn col in table.Columns) {
                    m_Columns.Add(new Column(col.ColumnName, i, m_DefaultColumnWidth));
                    i++;
                }
            }
        }
        // Function to build Column Collection from DataView object
        private void PopulateColumnsFromView() {
            if(dataview != null) {
                m_Columns.Clear();
                int i = 0;
                // A DataView exposes its columns only through its underlying Table, so every table
                // column is listed, whatever the view filters.
                foreach(DataColumn col in dataview.Table.Columns) {
                    m_Columns.Add(new Column(col.ColumnName, i, m_DefaultColumnWidth));
                    i++;
                }
            }
        }
        // This function sets the table and view objects - it is called by all DataTable,
        //   DataView and DataSet property setting functions
        private void SetTableOrView() {
            // The DataSet branch only acts once TableName is non-empty, so assigning the DataSet
            // alone leaves the previous table and view in place. The indexer returns null for an
            // unknown name, and that case throws here.
            if(m_DataSet != null && m_TableName != "") {
                if(m_DataSet.Tables[m_TableName] == null) throw new Exception("TableName is invalid");
                table = m_DataSet.Tables[m_TableName];
                dataview = null;
                PopulateColumnsFromTable();
            }
            // Only one of these three blocks can match, because each public setter nulls the other
            // sources first.
            if(m_DataTable != null) {
                table = m_DataTable;
                dataview = null;
                PopulateColumnsFromTable();
            }
            if(m_DataView != null) {
                dataview = m_DataView;
                table = null;
                PopulateColumnsFromView();
            }
        }

        // Function that returns the page number string with the #'s replaced
        private string GetPageNumberString(int PageNumber, int PageCount) {
            // Example: with "Page # of #", page 3 and a count of 12, the result is "Page 3 of 12".
            // With "#", the result is "3". PageCount is only used when a second '#' is present.
            string s = m_PageNumberFormat;
            int Pos = s.IndexOf('#');
            s = s.Remove(Pos, 1);
            s= s.Insert(Pos, PageNumber.ToString());
            int Pos2 = s.IndexOf('#');
            if(Pos2>-1) {
                s = s.Remove(Pos2, 1);
                s = s.Insert(Pos2, PageCount.ToString());
            }
            return s;
        }

        // Routine to calculate the number of pages - it needs to account for the Include 
        //   property of the Columns
        private void CalculateNumberOfPages() {
        
            // Check that at least one column is set to be printed
            int IncludedColumns = 0;
            // At least one included column is required. Otherwise the records layout would produce
            // empty pages and the grid would print nothing.
            foreach(Column c in m_Columns) {
               if(c.Include) IncludedColumns++;
               }
            if(IncludedColumns == 0) {
                // The count is zeroed before throwing, so a failed call never leaves an old page
                // total in place.
                NumberOfPages = 0;
                throw new Exception("All Column.Include properties set to false");
            }
        
            // Calculate the page proportions based upon the print page settings
            int PageWidth = psudlg.PageSettings.Bounds.Width - psudlg.PageSettings.Margins.Left - psudlg.PageSettings.Margins.Right;
            int PageHeight = psudlg.PageSettings.Bounds.Height - psudlg.PageSettings.Margins.Top - psudlg.PageSettings.Margins.Bottom;

            // Add 1 row for headers to the page if it is a Grid print type.
            int NumColumnsAcrossPrimary = 1;      // Number of groups of columns in page width
            int NumPagesHighPrimary = 1;          // Number of pages required down page
            int RowCount = 0;                     // Number of rows
            int Width = 0;                        // Temp width value

            // Adjust page height depending on whether headers/footers and page numbers are being printed
            if(m_PageHeader != "" || (m_NumberPages && 
                (m_PageNumberLocation == PageNumberLocations.TopLeft
                || m_PageNumberLocation == PageNumberLocations.TopCenter 
                || m_PageNumberLocation == PageNumberLocations.TopRight)))
                    PageHeight -= m_RowHeight*2;
            if(m_PageFooter != "" || (m_NumberPages && 
                (m_PageNumberLocation == PageNumberLocations.BottomLeft
                || m_PageNumberLocation == PageNumberLocations.BottomCenter 
                || m_PageNumberLocation == PageNumberLocations.BottomRight)))
                    PageHeight -= m_RowHeight*2;

            // Get number of rows
            if(table != null) RowCount = table.Rows.Count;
            else if(dataview != null) RowCount = dataview.Count;
            
            // Print as Grid
            if(m_PrintType == PrintTypes.Grid) {
            
                // Allow for headers
                PageHeight -= m_RowHeight;

                // Determine number of rows of columns per page
                // Included columns are summed, each width capped at the page width, and the column
                // that overflows a group starts the next one. Example: ten 100-wide columns on a
                // 650 page reach 700 at the seventh column, so NumColumnsAcrossPrimary becomes 2.
                for(int i=0; i<m_Columns.Count; i++) {
                    if(!m_Columns[i].Include) continue;
                    Width = Width + Math.Min(m_Columns[i].Width, PageWidth);
                    if(Width > PageWidth) {
                        NumColumnsAcrossPrimary++;
                        Width = Math.Min(m_Columns[i].Width, PageWidth); }
                }

                // Determine number of pages required long
                int RowsOnPage = PageHeight/m_RowHeight;
                // This is a ceiling division. Example: 815 / 17 = 47 rows per page, and 100 rows
                // give 2 full pages plus 6 left over, so 3 pages. With 2 column groups the total
                // is 6 pages.
                NumPagesHighPrimary = RowCount / RowsOnPage;
                if(RowCount % RowsOnPage > 0) NumPagesHighPrimary++;

                // Total number of pages is the number of groups of columns multiplied
                // by the number of pages required to hold all rows
                NumberOfPages = NumColumnsAcrossPrimary * NumPagesHighPrimary;
            }
            
            // Print as records
            if(m_PrintType == PrintTypes.Records) {
                // Get width available for one group
                if(m_RecordsPrintTypeColumnNameWidth + m_RecordsPrintTypeDataWidth > PageWidth) {
                    NumColumnsAcrossPrimary = 2;
                    RecordsPrintTypeTwoPagesAcross = true;
                    RecordsPrintTypeTwoPagesAcrossPage = 1;}
                else {
                    NumColumnsAcrossPrimary = 1;
                    RecordsPrintTypeTwoPagesAcross = false;
                }
            
                // Determine number of pages required long
                int RowsOnPage = PageHeight/m_RowHeight;
                // Only included columns take a row. Example: 10 included columns with 832 / 17 = 48
                // slots fit one page per record, so 25 records give 25 pages, or 50 in
                // two-pages-across mode.
                NumPagesHighPrimary = IncludedColumns / RowsOnPage;
                if(IncludedColumns % RowsOnPage > 0) NumPagesHighPrimary++;
                NumberOfPages = NumColumnsAcrossPrimary * NumPagesHighPrimary * RowCount;
            }
        }

        // Function that tells whether a grid column goes in the group whose columns so far end at
        //   Left: an included column must end on the page, and a left-out one takes no room. Both
        //   PrintPageAsGrid and ShiftColumnAndRowNumbersByOnePage place columns by this rule.
        private bool FitsInGroup(int ColumnIndex, int Left, int PageWidth) {
            return !m_Columns[ColumnIndex].Include || Left + Math.Min(m_Columns[ColumnIndex].Width, PageWidth) <= PageWidth;
        }

        // Function to process the PrintPage event if the result is a grid
        private void PrintPageAsGrid(PrintPageEventArgs e) {
            
            // Get the page width and height
            int PageWidth = e.MarginBounds.Width;
            int PageHeight = e.MarginBounds.Height;
            int PageLeft = e.MarginBounds.Left;
            int PageTop = e.MarginBounds.Top;
            bool NextPage = false;   // Tells whether another page is needed going across the page
            bool NextPageDown = false;  // Tells whether another page is needed down the page
            // The starting column and row are kept so the name row and every data column on this
            // page cover the same column group and the same block of rows.
            int StartColumn = CurrentColumn;  // Store the starting column to increment properly
            int StartRow = CurrentRow;

            // Get the no. of rows
            int RowCount = 0;
            if(table != null) RowCount = table.Rows.Count;
            else if(dataview != null) RowCount = dataview.Count;

            // Define a rectangle object for the cell borders
            Rectangle rect = new Rectangle(PageLeft, PageTop, PageWidth, RowHeight);
            
            // set up to print
            Graphics g = e.Graphics;
            Pen GridLinePen = new Pen(m_GridLineColor, 1);
            Pen HeavierPen = new Pen(m_GridLineColor, 2);
            SolidBrush DataSolidBrush = new SolidBrush(m_DataTextColor);
            SolidBrush NameSolidBrush = new SolidBrush(m_ColumnNameTextColor);
            SolidBrush BackSolidBrush = new SolidBrush(m_ColumnNameBackColor);
            SolidBrush HeaderAndFooterSolidBrush = new SolidBrush(m_PageHeaderAndFooterColor);
            StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment=StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                sf.FormatFlags = StringFormatFlags.NoWrap;

            // Determine if header and/or footer are to be printed 
            if(m_PageHeader != "") {
            
                // Determine horizontal alignment of header text
                switch(m_PageHeaderLocation) {
                    case PageHeaderAndFooterLocations.Left: sf.Alignment = StringAlignment.Near; break;
                    case PageHeaderAndFooterLocations.Center: sf.Alignment = StringAlignment.Center; break;
                    case PageHeaderAndFooterLocations.Right: sf.Alignment = StringAlignment.Far; break;
                }
                
                // Print header
                g.DrawString(m_PageHeader, m_HeaderAndFooterFont, HeaderAndFooterSolidBrush, rect, sf);

                // Adjust page top and height downwards by 1 line to allow for headers
                PageTop = PageTop + RowHeight*2;
                PageHeight = PageHeight - RowHeight*2;
            }
            if(m_PageFooter != "") {
            
                // Determine horizontal alignment of footer text
                switch(m_PageFooterLocation) {
                    case PageHeaderAndFooterLocations.Left: sf.Alignment = StringAlignment.Near; break;
                    case PageHeaderAndFooterLocations.Center: sf.Alignment = StringAlignment.Center; break;
                    case PageHeaderAndFooterLocations.Right: sf.Alignment = StringAlignment.Far; break;
                }
                
                // Print footer
                PageHeight -= RowHeight*2;
                rect.Y = PageTop + PageHeight + RowHeight;
                g.DrawString(m_PageFooter, m_HeaderAndFooterFont, HeaderAndFooterSolidBrush, rect, sf);
            }
            
            // Do page numbers
            if(m_NumberPages) {
            
                // Determine alignment of page number text
                switch(m_PageNumberLocation) {
                    case PageNumberLocations.TopLeft:
                    case PageNumberLocations.BottomLeft:
                        sf.Alignment = StringAlignment.Near;
                        break;
                    case PageNumberLocations.TopCenter:
                    case PageNumberLocations.BottomCenter:
                        sf.Alignment = StringAlignment.Center;
                        break;
                    case PageNumberLocations.TopRight:
                    case PageNumberLocations.BottomRight:
                        sf.Alignment = StringAlignment.Far;
                        break;
                }

                // Determine y location of page number text
                switch(m_PageNumberLocation) {
                    case PageNumberLocations.TopLeft:
                    case PageNumberLocations.TopCenter:
                    case PageNumberLocations.TopRight:
                        // With a header, the page number shares the header line, drawn with its
                        // own alignment. Without one, it claims its own two-row band at the top.
                        if(m_PageHeader != "") rect.Y = PageTop - RowHeight*2;
                        else {
                            rect.Y = PageTop;
                            PageHeight -= RowHeight*2;
                            PageTop += RowHeight * 2;
                        }
                        break;
                    case PageNumberLocations.BottomLeft:
                    case PageNumberLocations.BottomCenter:
                    case PageNumberLocations.BottomRight:
                        // If the footer already reserved the bottom band, the number shares the
                        // footer line. Otherwise the band is reserved here.
                        if(m_PageFooter == "") PageHeight -= RowHeight*2;
                        rect.Y = PageTop + PageHeight + RowHeight;
                        break;
                }
                
                // Print page number text
                g.DrawString(GetPageNumberString(PageNumber, NumberOfPages), m_HeaderAndFooterFont, HeaderAndFooterSolidBrush, rect, sf);
            }
            // PageNumber counts pages as they are drawn, numbered or not. pdoc_PrintPage compares
            // it against the last requested page.
            PageNumber++;
            
            rect.X = PageLeft;
            sf.Alignment = StringAlignment.Center;

            // Print Headers - go through column collection
            while(CurrentColumn < m_Columns.Count && FitsInGroup(CurrentColumn, rect.X - PageLeft, PageWidth)) {
                rect.Y = PageTop;
                if(m_Columns[CurrentColumn].Include) {
                    rect.Width = Math.Min(m_Columns[CurrentColumn].Width, PageWidth);
                    g.FillRectangle(BackSolidBrush, rect);
                    if(m_PrintGridLines) g.DrawRectangle(HeavierPen, rect.X, rect.Top, rect.Width, rect.Height);
                    g.DrawString(m_Columns[CurrentColumn].Name, m_ColumnNameFont, NameSolidBrush, rect, sf);
                    // X advances by the column's configured width, not the clamped one, so a
                    // column wider than the page ends the group after it.
                    rect.X = rect.X + m_Columns[CurrentColumn].Width;
                }
                CurrentColumn++;                
            }
            if(CurrentColumn >= m_Columns.Count) NextPage = false;
            else NextPage = true;
            // The data pass below must start at the same column as the name row.
            CurrentColumn = StartColumn;
            
            rect.X = PageLeft;
            rect.Y = PageTop + RowHeight;
            while(CurrentColumn < m_Columns.Count && FitsInGroup(CurrentColumn, rect.X - PageLeft, PageWidth)) {
                
                // Print values
                if(m_Columns[CurrentColumn].Include) {
                    rect.Width = Math.Min(m_Columns[CurrentColumn].Width, PageWidth);
                    rect.Y = PageTop + RowHeight;
                    // The limit is relative to PageTop, which already sits below the name row, and
                    // rows start one row lower again. This leaves the bottom of the area for the
                    // row offset.
                    while(rect.Y + rect.Height - PageTop <= PageHeight && CurrentRow < RowCount) {
                        if(m_PrintGridLines) g.DrawRectangle(GridLinePen, rect.X, rect.Top, rect.Width, rect.Height);  //Draw row borders    
                        switch(m_Columns[CurrentColumn].Alignment) {
                            case DataAlignments.Left: sf.Alignment = StringAlignment.Near; break;
                            case DataAlignments.Center: sf.Alignment = StringAlignment.Center; break;
                            case DataAlignments.Right: sf.Alignment = StringAlignment.Far; break;
                        }
                        // In grid mode, cells are read by column position, which matches Column
                        // ordinals only while Columns is in table order.
                        if(table != null) g.DrawString(table.Rows[CurrentRow][CurrentColumn].ToString(), m_DataFont, DataSolidBrush, rect, sf);
                        else if(dataview != null) g.DrawString(dataview[CurrentRow][CurrentColumn].ToString(), m_DataFont, DataSolidBrush, rect, sf);
                        rect.Y = rect.Y + RowHeight;
                        CurrentRow++;                    
                    }
                    rect.X = rect.X + m_Columns[CurrentColumn].Width;
                }
                CurrentColumn++;
                
                // If needed, reset to top
                int NextIncluded = CurrentColumn;
                while(NextIncluded < m_Columns.Count && !m_Columns[NextIncluded].Include) NextIncluded++;
                if(NextIncluded < m_Columns.Count) {
                    // Each column in the group restarts at the page's first row, so all columns
                    // show the same records. After the final included column, CurrentRow is left
                    // at the first row not yet printed.
                    CurrentRow = StartRow;
                    NextPage = true;
                }
                else NextPage = false;
            }
            
            // Do the required evaluation-only message
            if(!Licence.Licensed) {

                StringFormat SFCentered = new StringFormat();
                SFCentered.Alignment = StringAlignment.Center;
                SFCentered.LineAlignment=StringAlignment.Center;
            
                Font LicenceFont = new Font("Microsoft Sans Serif",24);
                string LicenceString = "Prinelix\nData Print Control 2.0\n\nUNLICENSED\n\nwww.prinelix.example";
                // The watermark is drawn after the data so that it lies over the content area
                // between the header and footer bands.
                e.Graphics.DrawString(LicenceString, LicenceFont, Brushes.Black,new Rectangle(PageLeft,PageTop,PageWidth,PageHeight),SFCentered);
                LicenceFont.Dispose();
                SFCentered.Dispose();
            
            }
            
            if(CurrentRow >= RowCount) NextPageDown = false;
            else {
                NextPageDown = true;
                // Pages go across before they go down. Once the last column group has printed a
                // block of rows, the next page returns to the first group for the next block.
                if(!NextPage) CurrentColumn = 0;
            }

            // pdoc_PrintPage replaces this value straight after the call, using the page-range
            // test.
            if(!NextPage && !NextPageDown) e.HasMorePages = false;
            else e.HasMorePages = true;
            
            // Dispose of objects
            GridLinePen.Dispose();
            DataSolidBrush.Dispose();
            NameSolidBrush.Dispose();
            BackSolidBrush.Dispose();
            HeaderAndFooterSolidBrush.Dispose();
            HeavierPen.Dispose();
            sf.Dispose();
        }

        // Routine to print as records
        private void PrintPageAsRecords(PrintPageEventArgs e) {
            
            // Get page width and height from margin bounds
            int PageWidth = e.MarginBounds.Width;
            int PageHeight = e.MarginBounds.Height;
            int PageLeft = e.MarginBounds.Left;
            int PageTop = e.MarginBounds.Top;
            int StartColumn = CurrentColumn;
            int RowCount = 0;
            
            if(table != null) RowCount = table.Rows.Count;
            else if(dataview != null) RowCount = dataview.Count;

            // Define a rectangle object for the cell borders
            Rectangle rect = new Rectangle(PageLeft, PageTop, PageWidth, RowHeight);

            // set up to print
            Graphics g = e.Graphics;
            Pen GridLinePen = new Pen(m_GridLineColor, 1);
            Pen HeavierPen = new Pen(m_GridLineColor, 2);
            SolidBrush DataSolidBrush = new SolidBrush(m_DataTextColor);
            SolidBrush NameSolidBrush = new SolidBrush(m_ColumnNameTextColor);
            SolidBrush BackSolidBrush = new SolidBrush(m_ColumnNameBackColor);
            SolidBrush HeaderAndFooterSolidBrush = new SolidBrush(m_PageHeaderAndFooterColor);
            StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                // In records mode text is aligned to the bottom of each cell, whereas the grid
                // centres it vertically.
                sf.LineAlignment=StringAlignment.Far;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                sf.FormatFlags = StringFormatFlags.NoWrap;

            // Determine if header and/or footer are to be printed 
            if(m_PageHeader != "") {
            
                // Determine horizontal alignment of header text
                switch(m_PageHeaderLocation) {
                    case PageHeaderAndFooterLocations.Left: sf.Alignment = StringAlignment.Near; break;
                    case PageHeaderAndFooterLocations.Center: sf.Alignment = StringAlignment.Center; break;
                    case PageHeaderAndFooterLocations.Right: sf.Alignment = StringAlignment.Far; break;
                }
                
                // Print header
                g.DrawString(m_PageHeader, m_HeaderAndFooterFont, HeaderAndFooterSolidBrush, rect, sf);

                // Adjust page top and height downwards by 1 line to allow for headers
                PageTop = PageTop + RowHeight*2;
                PageHeight = PageHeight - RowHeight*2;
            }
            if(m_PageFooter != "") {
            
                // Determine horizontal alignment of footer text
                switch(m_PageFooterLocation) {
                    case PageHeaderAndFooterLocations.Left: sf.Alignment = StringAlignment.Near; break;
                    case PageHeaderAndFooterLocations.Center: sf.Alignment = StringAlignment.Center; break;
                    case PageHeaderAndFooterLocations.Right: sf.Alignment = StringAlignment.Far; break;
                }
                
                // Print footer
                PageHeight -= RowHeight*2;
                rect.Y = PageTop + PageHeight + RowHeight;
                g.DrawString(m_PageFooter, m_HeaderAndFooterFont, HeaderAndFooterSolidBrush, rect, sf);
            }

            // Do page numbers
            if(m_NumberPages) {
            
                // Determine alignment of page number text
                switch(m_PageNumberLocation) {
                    case PageNumberLocations.TopLeft:
                    case PageNumberLocations.BottomLeft:
                        sf.Alignment = StringAlignment.Near;
                        break;
                    case PageNumberLocations.TopCenter:
                    case PageNumberLocations.BottomCenter:
                        sf.Alignment = StringAlignment.Center;
                        break;
                    case PageNumberLocations.TopRight:
                    case PageNumberLocations.BottomRight:
                        sf.Alignment = StringAlignment.Far;
                        break;
                }

                // Determine y location of page number text
                switch(m_PageNumberLocation) {
                    case PageNumberLocations.TopLeft:
                    case PageNumberLocations.TopCenter:
                    case PageNumberLocations.TopRight:
                        if(m_PageHeader != "") rect.Y = PageTop - RowHeight*2;
                        else {
                            rect.Y = PageTop;
                            PageHeight -= RowHeight*2;
                            PageTop += RowHeight * 2;
                        }
                        break;
                    case PageNumberLocations.BottomLeft:
                    case PageNumberLocations.BottomCenter:
                    case PageNumberLocations.BottomRight:
                        if(m_PageFooter == "") PageHeight -= RowHeight*2;
                        rect.Y = PageTop + PageHeight + RowHeight;
                        break;
                }
                
                // Print page number text
                g.DrawString(GetPageNumberString(PageNumber, NumberOfPages), m_HeaderAndFooterFont, HeaderAndFooterSolidBrush, rect, sf);
            }
            PageNumber++;

            // Do all records and columns
            rect.Y = PageTop;

            // Do headers
            if(RecordsPrintTypeTwoPagesAcross){
                // In two-pages-across mode the names are printed only on the first page of each
                // pair. The second page holds the values alone at the left margin.
                if(RecordsPrintTypeTwoPagesAcrossPage == 1) { // Use this logic to ensure header appears once only
                    sf.Alignment = StringAlignment.Near;
                    // Column names fill rows down from PageTop until the area is full.
                    // CurrentColumn is then restored so the data pass starts at the same column.
                    while(CurrentColumn < m_Columns.Count && rect.Y+rect.Height <= PageTop+PageHeight) {
                        if(m_Columns[CurrentColumn].Include) {
                            rect.X = PageLeft;
                            rect.Width = Math.Min(m_RecordsPrintTypeColumnNameWidth, PageWidth);
                            g.FillRectangle(BackSolidBrush, rect);
                            g.DrawString(m_Columns[CurrentColumn].Name, m_ColumnNameFont, NameSolidBrush, rect, sf);
                            if(m_PrintGridLines) g.DrawRectangle(HeavierPen,  rect);
                            rect.Y = rect.Y + m_RowHeight;
                        }
                        CurrentColumn++;
                    }
                    rect.Y = PageTop;
                    CurrentColumn = StartColumn;
                }
            }
            else {
                sf.Alignment = StringAlignment.Near;
                while(CurrentColumn < m_Columns.Count && rect.Y+rect.Height <= PageTop+PageHeight) {
                    if(m_Columns[CurrentColumn].Include) {
                        rect.X = PageLeft;
                        rect.Width = Math.Min(m_RecordsPrintTypeColumnNameWidth, PageWidth);
                        g.FillRectangle(BackSolidBrush, rect);
                        g.DrawString(m_Columns[CurrentColumn].Name, m_ColumnNameFont, NameSolidBrush, rect, sf);
                        if(m_PrintGridLines) g.DrawRectangle(HeavierPen, rect);
                        rect.Y = rect.Y + m_RowHeight;
                    }
                    CurrentColumn++;
                }
                rect.Y = PageTop;
                CurrentColumn = StartColumn;
            }

            // Do data
            if(RecordsPrintTypeTwoPagesAcross){
                // On the names page of a pair, this block is skipped and CurrentColumn stays at
                // StartColumn. The same record and columns are therefore taken up again on the
                // data page.
                if(RecordsPrintTypeTwoPagesAcrossPage == 2) {
                    while(CurrentColumn < m_Columns.Count && rect.Y+rect.Height <= PageTop+PageHeight) {
                        if(m_Columns[CurrentColumn].Include) {
                            rect.X = PageLeft;
                            rect.Width = Math.Min(m_RecordsPrintTypeDataWidth, PageWidth);
                            switch(m_Columns[CurrentColumn].Alignment) {
                                case DataAlignments.Left: sf.Alignment = StringAlignment.Near; break;
                                case DataAlignments.Center: sf.Alignment = StringAlignment.Center; break;
                                case DataAlignments.Right: sf.Alignment = StringAlignment.Far; break;
                            }
                            // Records mode reads values by column name, so the value printed
                            // always matches the name on the same line.
                            if(table != null) g.DrawString(table.Rows[CurrentRow][m_Columns[CurrentColumn].Name].ToString(), m_DataFont, DataSolidBrush, rect, sf);
                            else if(dataview != null) g.DrawString(dataview[CurrentRow][m_Columns[CurrentColumn].Name].ToString(), m_DataFont, DataSolidBrush, rect, sf);
                            if(m_PrintGridLines) g.DrawRectangle(GridLinePen, rect);
                            rect.Y = rect.Y + m_RowHeight;
                        }
                        CurrentColumn++;
                    }
                }
            }
            else {
                while(CurrentColumn < m_Columns.Count && rect.Y+rect.Height <= PageTop+PageHeight) {
                    if(m_Columns[CurrentColumn].Include) {
                        // In single-page mode each value sits to the right of its name. The name
                        // width is added without clamping.
                        rect.X = PageLeft + m_RecordsPrintTypeColumnNameWidth;
                        rect.Width = Math.Min(m_RecordsPrintTypeDataWidth, PageWidth);
                        switch(m_Columns[CurrentColumn].Alignment) {
                            case DataAlignments.Left: sf.Alignment = StringAlignment.Near; break;
                            case DataAlignments.Center: sf.Alignment = StringAlignment.Center; break;
                            case DataAlignments.Right: sf.Alignment = StringAlignment.Far; break;
                        }
                        if(table != null) g.DrawString(table.Rows[CurrentRow][m_Columns[CurrentColumn].Name].ToString(), m_DataFont, DataSolidBrush, rect, sf);
                        else if(dataview != null) g.DrawString(dataview[CurrentRow][m_Columns[CurrentColumn].Name].ToString(), m_DataFont, DataSolidBrush, rect, sf);
                        if(m_PrintGridLines) g.DrawRectangle(GridLinePen, rect);
                        rect.Y = rect.Y + m_RowHeight;
                    }
                    CurrentColumn++;
                }
            }
            
            // Increment two-pages-across counter
            if(RecordsPrintTypeTwoPagesAcross) {
                if(RecordsPrintTypeTwoPagesAcrossPage == 1) RecordsPrintTypeTwoPagesAcrossPage = 2;
                else RecordsPrintTypeTwoPagesAcrossPage = 1;
            }

            // Do the required evaluation-only message
            if(!Licence.Licensed) {

                StringFormat SFCentered = new StringFormat();
                SFCentered.Alignment = StringAlignment.Center;
                SFCentered.LineAlignment=StringAlignment.Center;
            
                Font LicenceFont = new Font("Microsoft Sans Serif",24);
                string LicenceString = "Prinelix\nData Print Control 2.0\n\nUNLICENSED\n\nwww.prinelix.example";
                e.Graphics.DrawString(LicenceString, LicenceFont, Brushes.Black,new Rectangle(PageLeft,PageTop,PageWidth,PageHeight),SFCentered);
                LicenceFont.Dispose();
                SFCentered.Dispose();
            
            }

            // Check if next page required. Left-out columns take no room, so a record whose
            // remaining columns are all left out is finished.
            while(CurrentColumn < m_Columns.Count && !m_Columns[CurrentColumn].Include) CurrentColumn++;
            if(CurrentColumn >= m_Columns.Count) {
                CurrentColumn = 0;
                CurrentRow++;
            }
            // When the two-page mode has just printed a names page, CurrentColumn is still below
            // the count, so the record is not advanced and its data page follows.
            if(CurrentRow >= RowCount)  e.HasMorePages = false;
            else e.HasMorePages = true;

            // dispose of objects
            GridLinePen.Dispose();
            DataSolidBrush.Dispose();
            NameSolidBrush.Dispose();
            BackSolidBrush.Dispose();
            HeaderAndFooterSolidBrush.Dispose();
            HeavierPen.Dispose();
            sf.Dispose();
        }
        
        // Procedure to shift the column number and row number by 1 page
        private void ShiftColumnAndRowNumbersByOnePage() {
         
            // Get total rows
            int RowCount = 0;
            // This method redoes the page layout without drawing, to skip pages before FromPage.
            // Its band and row arithmetic mirrors the print routines and must change with them.
            if(table != null) RowCount = table.Rows.Count;
            else if(dataview != null) RowCount = dataview.Count;
            
            // Get the page width and height
            int PageWidth = psudlg.PageSettings.Bounds.Width - psudlg.PageSettings.Margins.Left - psudlg.PageSettings.Margins.Right;
            int PageHeight = psudlg.PageSettings.Bounds.Height - psudlg.PageSettings.Margins.Top - psudlg.PageSettings.Margins.Bottom;
            int Width;
            bool MoreRows;
            if(m_PrintType == PrintTypes.Grid) {
                // The group is measured as PrintPageAsGrid draws it: an included column is placed
                // while it ends on the page, and left-out columns take no room. CurrentColumn ends
                // on the first included column of the next group.
                Width = 0;     // Temp width variable
                while(CurrentColumn < m_Columns.Count && FitsInGroup(CurrentColumn, Width, PageWidth)) {
                    if(m_Columns[CurrentColumn].Include) Width = Width + m_Columns[CurrentColumn].Width;
                    CurrentColumn++;
                }
                // The row block advances only when the last column group has been passed, matching
                // the across-then-down page order.
                if(CurrentColumn == m_Columns.Count) {
                    CurrentColumn = 0;
                    if(m_PageHeader != "" || (m_NumberPages && 
                        (m_PageNumberLocation == PageNumberLocations.TopLeft
                        || m_PageNumberLocation == PageNumberLocations.TopCenter 
                        || m_PageNumberLocation == PageNumberLocations.TopRight))) PageHeight -= m_RowHeight*2;
                    if(m_PageFooter != "" || (m_NumberPages && 
                        (m_PageNumberLocation == PageNumberLocations.BottomLeft
                        || m_PageNumberLocation == PageNumberLocations.BottomCenter 
                        || m_PageNumberLocation == PageNumberLocations.BottomRight))) PageHeight -= m_RowHeight*2;
                    // The name row is subtracted as in CalculateNumberOfPages. Example: 832 - 17 =
                    // 815 gives 47 rows per skipped page.
                    PageHeight -= m_RowHeight;
                    int RecordsPerPageDown = PageHeight / m_RowHeight;
                    CurrentRow = CurrentRow + RecordsPerPageDown;
                }
            }

            else if(m_PrintType == PrintTypes.Records) {
                    if(m_PageHeader != "" || (m_NumberPages && 
                        (m_PageNumberLocation == PageNumberLocations.TopLeft
                        || m_PageNumberLocation == PageNumberLocations.TopCenter 
                        || m_PageNumberLocation == PageNumberLocations.TopRight))) PageHeight -= m_RowHeight*2;
                    if(m_PageFooter != "" || (m_NumberPages && 
                        (m_PageNumberLocation == PageNumberLocations.BottomLeft
                        || m_PageNumberLocation == PageNumberLocations.BottomCenter 
                        || m_PageNumberLocation == PageNumberLocations.BottomRight))) PageHeight -= m_RowHeight*2;
                // Each record takes one row per included column, so this is the number of included
                // columns one page holds. NextColumn passes them, and the left-out columns after
                // them, as PrintPageAsRecords does. MoreRows means the record still has columns
                // after this page.
                int RowsOnPage = PageHeight / m_RowHeight;
                int NextColumn = CurrentColumn, RowsUsed = 0;
                while(NextColumn < m_Columns.Count && (RowsUsed < RowsOnPage || !m_Columns[NextColumn].Include)) {
                    if(m_Columns[NextColumn].Include) RowsUsed++;
                    NextColumn++;
                }
                if(NextColumn < m_Columns.Count) MoreRows = true;
                else MoreRows = false;
                if(!RecordsPrintTypeTwoPagesAcross) {
                    if(MoreRows) {
                        CurrentColumn = NextColumn;
                    }
                    else {
                        CurrentColumn = 0;
                        CurrentRow++;
                    }
                }
                else {
                    // A skipped names page only flips the toggle. The column and record move
                    // on when the matching data page is skipped.
                    if(RecordsPrintTypeTwoPagesAcrossPage == 1) {
                        RecordsPrintTypeTwoPagesAcrossPage = 2;
                    }
                    else if(RecordsPrintTypeTwoPagesAcrossPage == 2) {
                        if(MoreRows) {
                            CurrentColumn = NextColumn;
                            RecordsPrintTypeTwoPagesAcrossPage = 1;
                        }
                        else {
                            CurrentColumn = 0;
                            CurrentRow++;
                            RecordsPrintTypeTwoPagesAcrossPage = 1;
                        }
                    }
                }
            }            
        }
    }
}
