// Stand-in for the maker's licence checker, which can't be had here. It keeps the key it is
// given and always answers unlicensed, whatever the key and in design mode or not.
namespace Prinelix.DataPrintControl {

    public class Licensing {

        public Licensing(int productNumber, string productName, bool designMode) {
            DesignMode = designMode;
        }

        public bool DesignMode { get; set; }

        public string LicenceKey { get; set; } = "";

        public bool Licensed {
            get {return false;}
        }
    }
}
