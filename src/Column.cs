namespace Prinelix.DataPrintControl {
    using System.ComponentModel;

    // Horizontal alignment of a column's data
    public enum DataAlignments {Left, Center, Right}

    // One column of the data source and how it prints
    public class Column {

        private string m_Name;
        private bool m_Include = true;
        private int m_Width;
        private DataAlignments m_Alignment = DataAlignments.Left;

        // The ordinal is the column's position in the data source. Columns is always built in
        // table order, so the print routines use the position in the collection instead.
        public Column(string name, int ordinal, int width) {
            m_Name = name;
            m_Width = width;
        }

        [DescriptionAttribute("Name of the column in the data source")]
        public string Name {
            get {return m_Name;}
        }
        [DescriptionAttribute("Specifies whether the column is printed")]
        [DefaultValue(true)]
        public bool Include {
            set {m_Include = value;}
            get {return m_Include;}
        }
        [DescriptionAttribute("Width of the column when printed as a grid")]
        public int Width {
            set {m_Width = value;}
            get {return m_Width;}
        }
        [DescriptionAttribute("Horizontal alignment of the column's data")]
        [DefaultValue(DataAlignments.Left)]
        public DataAlignments Alignment {
            set {m_Alignment = value;}
            get {return m_Alignment;}
        }
    }
}
