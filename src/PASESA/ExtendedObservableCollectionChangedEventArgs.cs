using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace PASESA
{
    /// <summary>
    /// Event data for the <see cref="T:System.Collections.Specialized.INotifyCollectionChanged.CollectionChanged" /> event that 
    /// include the previous items before update.
    /// </summary>
    public class ExtendedObservableCollectionChangedEventArgs : NotifyCollectionChangedEventArgs
    {

        public IList PreviousItems { get; private set; }

        /// <summary>
        /// A Reset event carries no item lists of its own, so the old items travel in
        /// PreviousItems.
        /// </summary>
        public ExtendedObservableCollectionChangedEventArgs(IEnumerable previousItems)
            : base(NotifyCollectionChangedAction.Reset)
        {
            // A snapshot, so later edits to the source do not change what handlers see.
            PreviousItems = new List<object>(previousItems.Cast<object>());
        }

    }



}
