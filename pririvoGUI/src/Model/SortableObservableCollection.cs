using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// An ObservableCollection that can sort itself; items are moved in place, so bound views
    /// keep their item containers.
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public void Sort(IComparer<T> oComparer)
        {
            // OrderBy is stable: items that compare equal keep their order.
            List<T> loSorted = this.OrderBy(o => o, oComparer).ToList();
            for (int i = 0; i < loSorted.Count; i++)
            {
                int iOld = IndexOf(loSorted[i]);
                if (iOld != i)
                {
                    Move(iOld, i);
                }
            }
        }
    }
}
