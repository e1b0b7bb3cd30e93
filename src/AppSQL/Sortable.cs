using System.Collections.Generic;
using System.Linq;

namespace AppSQL
{
    /// <summary>
    /// A list that sorts itself in place through the SortAsc extension. The sort is stable, so
    /// sorting by name and then by category keeps the name order inside each category.
    /// </summary>
    public class Sortable<T> : List<T>, ISortableList where T : ISortable
    {
        public Sortable()
        {
        }

        /// <summary>
        /// Category sorts by category name, then by category ID, so each category forms one
        /// contiguous group even when two categories share a name.
        /// </summary>
        public void SortBy(SortType type)
        {
            List<T> sorted;
            switch (type)
            {
                case SortType.Description:
                    sorted = this.OrderBy(x => x.Description).ToList();
                    break;
                case SortType.Category:
                    sorted = this.OrderBy(x => x.Category.Name).ThenBy(x => x.Category.ID).ToList();
                    break;
                default:
                    sorted = this.OrderBy(x => x.Name).ToList();
                    break;
            }
            // The indexer is List's own, so no subclass Add/Remove (which write to the database)
            // is touched.
            for (int i = 0; i < sorted.Count; i++)
            {
                this[i] = sorted[i];
            }
        }
    }
}
