global using static TalleRex.EnterpriseServer.Code.Common.Rows;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TalleRex.EnterpriseServer.Code.Common;

/// <summary>
/// The list members' rows as the pages read them: tables with a column per property, LIKE style filters ('%' and '*'
/// as wildcards, case-insensitive), "Column [DESC]" sorts and row-number pages.
/// </summary>
internal static class Rows
{
    /// <summary>A table with a column for each property of <typeparamref name="T"/> (so an empty list keeps its columns).</summary>
    internal static DataTable ToTable<T>(string name, IEnumerable<T> rows)
    {
        var table = new DataTable(name);
        var props = typeof(T).GetProperties().Where(p => p.GetIndexParameters().Length == 0).ToArray();
        foreach (var prop in props)
            table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
        foreach (var row in rows)
            table.Rows.Add(props.Select(p => p.GetValue(row) ?? DBNull.Value).ToArray());
        return table;
    }

    internal static DataSet ToDataSet(params DataTable[] tables)
    {
        var ds = new DataSet();
        foreach (var table in tables)
            ds.Tables.Add(table);
        return ds;
    }

    /// <summary>Whether the text matches the pattern; an empty pattern matches all.</summary>
    internal static bool Like(string? text, string? pattern)
    {
        var p = (pattern ?? "").Replace("*", "%").Trim('%');
        if (p.Length == 0)
            return true;
        if (text == null)
            return false;
        var at = 0;
        foreach (var part in p.Split('%', StringSplitOptions.RemoveEmptyEntries))
        {
            var i = text.IndexOf(part, at, StringComparison.OrdinalIgnoreCase);
            if (i < 0)
                return false;
            at = i + part.Length;
        }
        return true;
    }

    /// <summary>Filters rows on one named property (any property when none is named).</summary>
    internal static IEnumerable<T> FilterLike<T>(IEnumerable<T> rows, string? column, string? value)
    {
        if ((value ?? "").Replace("*", "%").Trim('%').Length == 0)
            return rows;
        var props = typeof(T).GetProperties().Where(p => string.IsNullOrEmpty(column) || string.Equals(p.Name, column, StringComparison.OrdinalIgnoreCase)).ToList();
        return rows.Where(r => props.Any(p => p.GetValue(r)?.ToString() is { } text && Like(text, value)));
    }

    /// <summary>Orders rows by "Column" or "Column DESC"; an unknown or empty column keeps the order given.</summary>
    internal static IEnumerable<T> SortBy<T>(IEnumerable<T> rows, string? sortColumn)
    {
        if (string.IsNullOrWhiteSpace(sortColumn))
            return rows;
        var parts = sortColumn.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var prop = typeof(T).GetProperties().FirstOrDefault(p => string.Equals(p.Name, parts[0], StringComparison.OrdinalIgnoreCase));
        if (prop == null)
            return rows;
        var desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
        return desc ? rows.OrderByDescending(r => prop.GetValue(r)) : rows.OrderBy(r => prop.GetValue(r));
    }

    internal static IEnumerable<T> Page<T>(IEnumerable<T> rows, int startRow, int maximumRows) =>
        rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue);

    /// <summary>The text of the named property of the row, for a filter on a column.</summary>
    internal static string? ColumnText<T>(T row, string? column)
    {
        var prop = typeof(T).GetProperties().FirstOrDefault(p => string.Equals(p.Name, column, StringComparison.OrdinalIgnoreCase));
        return prop?.GetValue(row)?.ToString();
    }
}
