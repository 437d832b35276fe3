/*
 * The sort column (any enum), sort direction, page index and page size that a paged table filter
 * exposes.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Common
{
    public interface ITablePagedFilter<TEnum> where TEnum : Enum
    {
        TEnum SortColumn { get; set; }
        OrderDirection SortDirection { get; set; }
        Int32 PageIndex { get; set; }
        Int32 PageSize { get; set; }
    }
}
