/*
 * Extension methods that turn a sequence, or a task yielding one, into a task of an array, plus a
 * Where that filters such an array after awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    public static class SimpleTableDataHelper
    {

        public static async Task<T[]> ForSimpleTable<T>(this Task<IEnumerable<T>> task)
        {
            return await ForSimpleTable(await task);
        }

        public static async Task<T[]> ForSimpleTable<TSource, T>(this Task<TSource> task, Func<TSource, IEnumerable<T>> converter)
        {
            // The converter runs only after the source task completes, and any exception it throws
            // faults the returned task.
            return await ForSimpleTable(converter(await task));
        }

        public static Task<T[]> ForSimpleTable<T>(this IEnumerable<T> arr)
        {
            // ToArray runs at call time, so a lazy query is enumerated immediately, not when the
            // task is awaited.
            return Task.FromResult(arr.ToArray());
        }

        public static async Task<T[]> Where<T>(this Task<T[]> task, Func<T, bool> predicate)
        {
            return (await task).Where(predicate).ToArray();
        }

    }
}
