/*
 * Turns a paging filter into a start row and maps property names of a DTO type T to database
 * column names. It uses FilterColumnNameAttribute where a property carries one and the property
 * name otherwise.
 */
using System.Reflection;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class TablePagedFilterHelper
{
	public static int StartRow(this TablePagedFilter filter)
	{
		ArgumentNullException.ThrowIfNull(filter, nameof(filter));
		return filter.PageIndex * filter.PageSize;
	}
		
	public static string MapPropertyToDb<T>(this string[] columnNames)
	{
		// Mapped names are joined with semicolons, e.g. ["Name","Size"] gives "Name;Size" when
		// neither property has the attribute.
		return string.Join(";", columnNames.Select(MapPropertyToDb<T>));
	}
	
	public static string MapOrderToDb<T>(this string columnName)
	{
		ArgumentException.ThrowIfNullOrEmpty(columnName);

		var parts = columnName.Split(' ');
		// "Name desc" keeps the word after the mapped name. Any words after the second are
		// dropped.
		return MapPropertyToDb<T>(parts[0]) + (parts.Length > 1 ? " " + parts[1] : string.Empty);
	}
	
	private static string MapPropertyToDb<T>(this string columnName)
	{
		var type = typeof(T);
		// The lookup is case-sensitive and covers public properties only, so "name" for a property
		// Name throws.
		var propertyInfo = type.GetProperty(columnName);
		if (propertyInfo == null)
			throw new InvalidOperationException($"Property '{columnName}' doesn't exist in '{type.Name}' type");
		
		if (propertyInfo.GetCustomAttribute(typeof(FilterColumnNameAttribute)) is not FilterColumnNameAttribute dbColumn)
			return propertyInfo.Name;
		
		return dbColumn.Name;
	}
}
