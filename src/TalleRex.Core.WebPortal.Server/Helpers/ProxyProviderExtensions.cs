/*
 * Fetches one page of raw package items as a DataSet and wraps it with a total count for table
 * display. Before the call it fills in a default filter column and page size.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.EnterpriseServer.ClientBuiltin;
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class ProxyProviderExtensions
{
	public static async Task<TablePagedDataUi<DataSet>> FetchRawItemsPagedAsync(this esPackages packageProxy, int packageId, TableSearchPagedFilter filter, bool recursive, string groupName, string typeName)
	{
		// Defaults are written back into the caller's filter object, not into a copy.
		if (string.IsNullOrEmpty(filter.FilterColumn))
			filter.FilterColumn = "ItemName";

		if (filter.PageSize < 1)
			filter.PageSize = 10;

		// Zero-based page index, e.g. PageIndex 2 with PageSize 10 starts at row 20.
		var startRow = filter.PageIndex * filter.PageSize;

		if (packageProxy is null)
			return new TablePagedDataUi<DataSet>();

		var items = await packageProxy.GetRawPackageItemsPagedAsync(packageId, groupName, typeName, 0, recursive,
			filter.FilterColumn, filter.FilterValue, filter.FilterColumn, startRow, filter.PageSize);

		// The first cell of the first table is read as the total item count for the Total field.
		var totalItems = (int)items.Tables[0].Rows[0][0];

		var result = new TablePagedDataUi<DataSet>
		{
			Data = [items],
			Total = totalItems
		};

		return result;
	}
}
