/*
 * Converts between the SimpleTable component's paging types and the request DTOs. Results are
 * wrapped as SimpleTablePagedData. Filters are copied into a TablePagedFilter, with search column
 * and value copied only for searchable filters. For enum-sorted filters, TrySetSortProperties maps
 * the OrderBy text to an enum value through a PropertyEnumAttribute on the row type.
 */
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared;
using System.Linq;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class TableDataHelper
{
    /// <summary>
    /// Awaits the query task, then wraps its result; only Data and Total carry over.
    /// </summary>
    public static async Task<SimpleTablePagedData<T>> ForSimpleTable<T>(this Task<TablePagedDataUi<T>> task) => await ForSimpleTable(await task);

    public static Task<SimpleTablePagedData<T>> ForSimpleTable<T>(this TablePagedDataUi<T> result) => 
        Task.FromResult(new SimpleTablePagedData<T>
        {
            Data = result.Data,
            Total = result.Total
        });

    public static TableSearchPagedFilter ToDto(this SimpleTablePagedFilter filter) => filter.ToDto(new TableSearchPagedFilter());

    /// <summary>
    /// Fills and returns the passed instance itself, so callers can preset other fields before
    /// mapping.
    /// </summary>
    public static T ToDto<T>(this SimpleTablePagedFilter filter, T @default) where T : TablePagedFilter
    {
        @default.OrderBy = filter.OrderBy;
        @default.PageIndex = filter.PageIndex;
        @default.PageSize = filter.PageSize;
        
        if (@default is TableSearchPagedFilter searchableFilter)
        {
            searchableFilter.FilterColumn = filter.FilterColumn;
            searchableFilter.FilterValue = filter.FilterValue;
        }

        return @default;
    }

    /// <summary>
    /// The OrderBy text is not copied here. It becomes SortDirection and SortColumn, and an
    /// unmapped column leaves SortColumn unchanged.
    /// </summary>
    public static TFilter ToDto<TEnum, TRow, TFilter>(this SimpleTablePagedFilter filter, TFilter @default) 
        where TEnum : Enum
        where TRow : class 
        where TFilter : ITablePagedFilter<TEnum>
    {
        @default.PageIndex = filter.PageIndex;
        @default.PageSize = filter.PageSize;
        TrySetSortProperties<TEnum, TRow, TFilter>(@default, filter.OrderBy);

        return @default;
    }

    public static bool TrySetSortProperties<TEnum, TRow, TFilter>(TFilter filter, string orderBy)
        where TEnum : Enum
        where TRow : class
        where TFilter : ITablePagedFilter<TEnum>
    {
        // A null or empty OrderBy leaves both sort fields untouched.
        if (string.IsNullOrEmpty(orderBy))
        {
            return false;
        }
        
        // Direction is set before the column is resolved, so it changes even when lookup fails.
        // E.g. "CreatedOn DESC" gives Desc and name "CreatedOn"; "CreatedOn" alone gives Asc.
        filter.SortDirection = orderBy.ToLower().EndsWith(" desc") ? OrderDirection.Desc : OrderDirection.Asc;
        var orderByPropertyName = orderBy.Split(' ').First().Trim();
        // The lookup is case-sensitive and finds public properties only; the property also needs a
        // PropertyEnumAttribute for TEnum.
        var propertyInfo = typeof(TRow).GetProperty(orderByPropertyName);

        if (propertyInfo is not null)
        {
            var attr = propertyInfo.GetCustomAttribute<PropertyEnumAttribute<TEnum>>();
            if (attr is not null)
            {
                filter.SortColumn = attr.Enum;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps SimpleTablePagedFilter to DataQueryOptionsUi with specific columns for search.
    /// </summary>
    /// <param name="filter">SimpleTablePagedFilter to map</param>
    /// <param name="searchableColumns">Columns to search in (e.g., ["SC.SubcategoryName", "EV.EvSubject"]).</param>
    /// <returns>DataQueryOptionsUi with filters and searchable columns</returns>
    /// <exception cref="ArgumentNullException">Thrown when filter is null</exception>
    public static DataQueryOptionsUi ToDataQueryOptions(
        this SimpleTablePagedFilter filter,
        string[] searchableColumns)
    {
        ArgumentNullException.ThrowIfNull(filter);

        // Reuses the search-filter mapping, so paging, ordering and search text all carry into the
        // options.
        return new DataQueryOptionsUi(filter.ToDto(new TableSearchPagedFilter()))
        {
            SearchableColumns = searchableColumns,
        };
    }
}
