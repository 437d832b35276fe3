/*
 * Newtonsoft converter that writes a DataTable as an object holding a columns array (name and type
 * string) plus its rows, and a DataSet as an array of name/table entries, then reads those shapes
 * back. Column types travel as type names, so ReadJson can rebuild typed columns with Type.GetType
 * before converting each row's values. Any other value or token shape falls through to plain
 * JToken serialization.
 */
using System.Data;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

public class DataTableJsonConverter : JsonConverter
{
	public override bool CanRead => true;

	public override bool CanConvert(Type objectType)
		=> objectType == typeof(DataTable) || objectType == typeof(DataSet);

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value is DataSet ds)
		{
			// Tables are written in the DataSet's own order, and reading adds them back in array
			// order.
			JToken.FromObject(ds.Tables.Cast<DataTable>().Select(dt => new
			{
				name = dt.TableName,
				table = GetJTokenFromDataTable(dt),
			}))
				.WriteTo(writer);
			return;
		}

		if (value is DataTable dt)
		{
			JToken.FromObject(GetJTokenFromDataTable(dt))
				.WriteTo(writer);
			return;
		}

		if (value is not null)
		{
			JToken.FromObject(value).WriteTo(writer);
		}
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		var result = JToken.ReadFrom(reader);
		// A DataSet is rebuilt only from an array and a DataTable only from an object; any other
		// pairing goes through ToObject.
		if (result.Type == JTokenType.Array && objectType == typeof(DataSet))
		{
			var ds = new DataSet();
			foreach (var column in result)
			{
				var dt = GetDataTableFromJToken(column["table"]!);
				dt.TableName = column["name"]?.ToString();
				ds.Tables.Add(dt);
			}
			return ds;
		}

		if (result.Type == JTokenType.Object && objectType == typeof(DataTable))
		{
			return GetDataTableFromJToken(result);
		}

		return result.ToObject(objectType);
	}
	
	private static object GetJTokenFromDataTable(DataTable dt)
		=> new
		{
			columns = dt.Columns.Cast<DataColumn>()
				.Select(o => new
				{
					name = o.ColumnName,
					type = o.DataType.Assembly?.FullName?.StartsWith("TalleRex.")==true
						? $"{o.DataType.FullName}, {o.DataType.Assembly.FullName}"
						: o.DataType.FullName,
				})
				.ToArray(),
			data = dt,
		};

	private static DataTable GetDataTableFromJToken(JToken result)
	{
		var dt = new DataTable();
		var columns = new List<DataColumn>();
		foreach (var column in result?["columns"]! ?? Enumerable.Empty<JToken>())
		{
			// A missing or unresolvable type name falls back to a string column.
			columns.Add(dt.Columns.Add(
				column["name"]?.ToString(),
				Type.GetType(column["type"]?.ToString() ?? "System.String") ?? typeof(string)));
		}

		foreach (var row in result?["data"]! ?? Enumerable.Empty<JToken>())
		{
			// Cells are matched by column name: JSON null becomes DBNull, a missing key passes
			// null, and other values are converted to the column's type.
			dt.Rows.Add(
				columns.Select(column => row[column.ColumnName]?.Type == JTokenType.Null
						? DBNull.Value
						: row[column.ColumnName]?.ToObject(column.DataType))
					.ToArray());
		}
		return dt;
	}
}
