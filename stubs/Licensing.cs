// Stand-in for the maker's licence checker, which can't be had here. It keeps the key it is
// given and always answers unlicensed, whatever the key and in design mode or not.
namespace Prinelix.DataPrintControl {

    public class Licensing {

        private string m_LicenceKey = "";

        public Licensing(int productNumber, string productName, bool designMode) {
            DesignMode = designMode;
        }

        public bool DesignMode { get; set; }

        public string LicenceKey {
            set {m_LicenceKey = value;}
            get {return m_LicenceKey;}
        }

        public bool Licensed {
            get {return false;}
        }
    }
}
