// Stand-in for MvvmCross's helpers on untyped sequences (written from this app's calls), as used on
// an adapter's ItemsSource.
using System.Collections;

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        /// <summary>
        /// None (0) for a null sequence, as an adapter is asked before its items are bound.
        /// </summary>
        public static int Count(this IEnumerable items)
        {
            if (items == null)
            {
                return 0;
            }

            if (items is ICollection collection)
            {
                return collection.Count;
            }

            var count = 0;
            var enumerator = items.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// The item at <paramref name="position"/>, or null when there is none.
        /// </summary>
        public static object ElementAt(this IEnumerable items, int position)
        {
            if (items == null)
            {
                return null;
            }

            if (items is IList list)
            {
                return position >= 0 && position < list.Count ? list[position] : null;
            }

            var index = 0;
            foreach (var item in items)
            {
                if (index++ == position)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
