/*
 * Applies table request parameters to an in-memory sequence: per-column search, global search,
 * ordering and paging. The actual filtering and sorting is done by caller-supplied delegates.
 * GetPage should run last, so that the page is cut from the already filtered and ordered set.
 */
using TalleRex.Core.WebPortal.Dto.Demo;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class QueryHelper
{
	public static IEnumerable<T> ApplyColumnFilter<T>(
	this IEnumerable<T> sourceItems,
	RequestData requestData,
	Func<string, string, IEnumerable<T>, IEnumerable<T>> action)
	{
		// Only searchable columns that have both a search value and a Data name are used. Each
		// action receives the output of the previous one.
		foreach (var column in requestData.Columns
			.Where(c =>
				c.Searchable
				&& !string.IsNullOrEmpty(c.Search?.Value)
				&& !string.IsNullOrEmpty(c.Data)))
		{
			// Column names are lower-cased here, so the action sees names such as "itemname".
			sourceItems = action(column.Data!.ToLower(), column.Search!.Value, sourceItems);
		}

		return sourceItems;
	}

	public static IEnumerable<T> ApplyGlobalFilter<T>(
		this IEnumerable<T> sourceItems,
		RequestData requestData,
		Func<IEnumerable<T>, string, IEnumerable<T>> action)
		=> string.IsNullOrEmpty(requestData.Search?.Value)
			? sourceItems
			: action(sourceItems, requestData.Search?.Value);

	/// <summary>
	/// Case-insensitive substring match. A null columnValue throws NullReferenceException.
	/// </summary>
	public static bool Contains(string columnValue, string searchValue)
		=> columnValue.Contains(searchValue, StringComparison.InvariantCultureIgnoreCase);

	public static IEnumerable<T> OrderItems<T>(
		this IEnumerable<T> sourceItems,
		RequestData requestData,
		Func<IEnumerable<T>, string, OrderDirection, IEnumerable<T>> action)
	{
		// Sort entries are applied in request order. order.Column indexes into Columns, so an
		// out-of-range index throws.
		foreach (var order in requestData.Order)
		{
			var column = requestData.Columns[order.Column];
			var customColumnName = column.Data!.ToLower();

			// Any Dir other than exactly "asc", including "ASC", becomes descending.
			sourceItems = action(sourceItems, customColumnName, order.Dir == "asc" ? OrderDirection.Asc : OrderDirection.Desc);
		}

		return sourceItems;
	}

	/// <summary>
	/// Start 20 and Length 10 yield the 21st to 30th items. Evaluation is deferred until
	/// enumeration.
	/// </summary>
	public static IEnumerable<T> GetPage<T>(this IEnumerable<T> items, RequestData requestData) =>
		items.Skip(requestData.Start).Take(requestData.Length);
}
