using System;
using System.Collections.Generic;

namespace TalleRex.Base.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on every item, in order.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Adds the items to the end of the list, in order, as List.AddRange does.
        /// </summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                list.Add(item);
            }
        }
    }
}
