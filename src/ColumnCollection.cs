namespace Prinelix.DataPrintControl {
    using System.Collections.ObjectModel;

    // Collection of Column objects, one for each column in the data source
    public class ColumnCollection : Collection<Column> {
    }
}
