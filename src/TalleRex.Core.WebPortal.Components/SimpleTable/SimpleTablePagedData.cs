/*
 * Holds one page of items in Data, an empty array by default, alongside a separate Total count.
 */
using System;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    public class SimpleTablePagedData<T>
    {
        public int Total { get; set; }

        public T[] Data { get; set; } = Array.Empty<T>();

    }

}
