/*
 * Wraps a single get-only ObservableImmutableList of ID_Data entries, created empty by the
 * constructor.
 */
using ObservableImmutable;

namespace PASESA
{
    public class ID_DatasView
    {
        public ObservableImmutableList<ID_Data> idDataView { get; }
        public ID_DatasView()
        {
            this.idDataView = new ObservableImmutableList<ID_Data>();
        }

    }
}
