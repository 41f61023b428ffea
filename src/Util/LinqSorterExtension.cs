/*
 * Builds one LINQ ordering from a list of sorters. The first sorter becomes OrderBy or
 * OrderByDescending, and each later one becomes ThenBy or ThenByDescending, so later keys only
 * break ties. With no sorters, the source is copied to an array in its own order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Util
{
    /// <summary>
    /// LinqSorter による並べ替え
    /// </summary>
    public static class LinqSorterExtension
    {
        /// <summary>
        /// 先頭の sorter で並べ、同じ値の要素を次の sorter で並べる（以下同様）。元の順は安定に保つ
        /// </summary>
        public static T[] SortOrderBy<T>(this IEnumerable<T> source, params LinqSorter<T>[] sorters)
        {
            IOrderedEnumerable<T> sorted = null;
            foreach (LinqSorter<T> sorter in sorters)
            {
                SorterFunc<T> func = sorter.func;
                bool descending = sorter.order == SortOrder.Descending;
                if (sorted == null)
                {
                    sorted = descending ? source.OrderByDescending(n => func(n)) : source.OrderBy(n => func(n));
                }
                else
                {
                    sorted = descending ? sorted.ThenByDescending(n => func(n)) : sorted.ThenBy(n => func(n));
                }
            }
            return (sorted ?? source).ToArray();
        }
    }
}
