/*
 * Converts DataTable and DataSet values to and from JSON that stores each column's name and type
 * next to the row data, so a table read back keeps its column types. WriteJson builds an anonymous
 * shape through GetJTokenFromDataTable and writes it with JToken.FromObject. ReadJson parses the
 * whole token, rebuilds the columns through ResolveColumnType, which admits only types passing
 * IsColumnTypeAllowed, and then fills the rows. A DataSet is written as an array of name and table
 * entries, and each table has the same columns and data object as a lone DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Base.BaseProxy.Base
{
    public class DataTableJsonConverter : JsonConverter
    {
        /// <summary>
        /// Non-primitive framework types accepted as column types; primitives and enums are
        /// admitted separately in IsColumnTypeAllowed.
        /// </summary>
        private static readonly HashSet<Type> ColumnValueTypes = new HashSet<Type>
        {
            typeof(object),
            typeof(string),
            typeof(decimal),
            typeof(DateTime),
            typeof(DateTimeOffset),
            typeof(DateOnly),
            typeof(TimeOnly),
            typeof(TimeSpan),
            typeof(Guid),
            typeof(byte[])
        };

        /// <summary>
        /// Column types accepted on read: primitives, enums, the listed value types, and types from
        /// assemblies named "TalleRex.*". The generic arguments of those types must themselves be
        /// accepted.
        /// </summary>
        private static bool IsColumnTypeAllowed(Type type) =>
            type.IsPrimitive
            || type.IsEnum
            || ColumnValueTypes.Contains(type)
            || (type.Assembly?.FullName?.StartsWith("TalleRex.") == true
                && (!type.IsGenericType || type.GetGenericArguments().All(IsColumnTypeAllowed)));

        /// <summary>
        /// Example: a column written as "System.Int32" resolves and passes as a primitive. A
        /// framework type that resolves but is not primitive, an enum or listed is refused the same
        /// way as an unknown name.
        /// </summary>
        private static Type ResolveColumnType(string typeName)
        {
            var type = Type.GetType(typeName);
            // An unresolved name, or a resolved type outside the allowed set, is
            // refused before any column is built.
            if (type != null && IsColumnTypeAllowed(type))
                return type;

            throw new JsonSerializationException($"Column type '{typeName}' is not supported.");
        }
        /// <summary>
        /// Framework types are written by full name only. "TalleRex." types also carry their
        /// assembly name, so Type.GetType can find them when the table is read back.
        /// </summary>
        private static object GetJTokenFromDataTable(DataTable dt) =>
            new
            {
                columns = dt.Columns.Cast<DataColumn>().Select(o =>
                    new
                    {
                        name = o.ColumnName,
                        type = o.DataType.Assembly?.FullName?.StartsWith("TalleRex.") == true // dirty but works
                            ? $"{o.DataType.FullName}, {o.DataType.Assembly.FullName}"
                            : o.DataType.FullName
                    }).ToArray(),
                data = dt
            };

        private static DataTable GetDataTableFromJToken(JToken result)
        {
            var rt = new DataTable();
            var cols = new List<DataColumn>();
            // Columns are created in written order and kept in cols, so each row's values can be
            // produced in that same order for Rows.Add.
            foreach (var o in result["columns"])
                cols.Add(rt.Columns.Add(
                    columnName: o["name"].ToString(),
                    type: ResolveColumnType(o["type"].ToString())));

            foreach (var row in result["data"])
                rt.Rows.Add(cols.Select(column => row[column.ColumnName].Type == JTokenType.Null
                    ? DBNull.Value
                    : row[column.ColumnName].ToObject(column.DataType)).ToArray());

            return rt;
        }

        public override bool CanRead => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A DataSet becomes an array of entries in Tables order, and ReadJson restores each
            // TableName from the entry's name.
            if (value is DataSet ds)
                JToken.FromObject(
                        ds.Tables.Cast<DataTable>().Select(dt => new { name = dt.TableName, table = GetJTokenFromDataTable(dt) }))
                    .WriteTo(writer);
            else if (value is DataTable dt)
                JToken.FromObject(GetJTokenFromDataTable(dt))
                    .WriteTo(writer);
            else
                JToken.FromObject(value)
                    .WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var result = JToken.ReadFrom(reader);
            // Both the JSON shape and the requested type must match. Any other input, such as a
            // null token, falls through to ToObject.
            if (result.Type == JTokenType.Array
                && objectType == typeof(DataSet))
            {
                var ds = new DataSet();
                foreach (var o in result)
                {
                    var tempDt = GetDataTableFromJToken(o["table"]);
                    tempDt.TableName = o["name"].ToString();
                    ds.Tables.Add(tempDt);
                }
                return ds;
            }
            else if (result.Type == JTokenType.Object
                && objectType == typeof(DataTable))
            {
                return GetDataTableFromJToken(result);
            }
            else
            {
                return result.ToObject(objectType);
            }
        }

        /// <summary>
        /// Only the exact DataTable and DataSet types match, so this check does not claim a type
        /// derived from either.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(DataTable) || objectType == typeof(DataSet);
    }
}
