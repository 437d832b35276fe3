/*
 * Converts DataTable and DataSet values to and from a JSON shape that carries each column's name
 * and type next to the row data, so tables read back with their declared column types. A DataSet
 * is written as an array of name and table pairs, and reading rebuilds each table through
 * GetDataTableFromJToken. Other values, and tokens whose shape does not match the requested type,
 * fall through to plain conversion.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies
{
    public class DataTableJsonConverter : JsonConverter
    {
        public override bool CanRead => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is DataSet ds)
            {
                var dataTables = ds.Tables.Cast<DataTable>()
                    .Select(dt => new
                    {
                        name = dt.TableName,
                        table = GetJTokenFromDataTable(dt)
                    });
                JToken.FromObject(dataTables).WriteTo(writer);
            }
            else if (value is DataTable dt)
            {
                JToken.FromObject(GetJTokenFromDataTable(dt)).WriteTo(writer);
            }
            else if (value != null)
            {
                JToken.FromObject(value).WriteTo(writer);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var o = JToken.ReadFrom(reader);

            // Both the token shape and the requested type must match here; an object token
            // requested as a DataSet, for example, skips this branch and the DataTable branch and
            // reaches ToObject at the end.
            if (o.Type == JTokenType.Array && objectType == typeof(DataSet))
            {
                DataSet ds = new DataSet();
                foreach (var dd in o)
                {
                    var dt = GetDataTableFromJToken(dd["table"]);
                    dt.TableName = dd["name"]?.ToString();
                    ds.Tables.Add(dt);
                }

                return ds;
            }
            
            if (o.Type == JTokenType.Object && objectType == typeof(DataTable))
            {
                return GetDataTableFromJToken(o);
            }

            return o.ToObject(objectType);
        }

        private static object GetJTokenFromDataTable(DataTable dt)
        {
            // Types from TalleRex assemblies get their assembly-qualified name, because
            // Type.GetType resolves a bare full name only in the calling assembly and the core
            // library; a System.Int32 column is written just as System.Int32.
            return new
            {
                columns = dt.Columns.Cast<DataColumn>().Select(o => new
                {
                    name = o.ColumnName, type = o.DataType.Assembly?.FullName?.StartsWith("TalleRex.") is true
                        ? o.DataType.FullName + ", " + o.DataType.Assembly.FullName
                        : o.DataType.FullName
                }).ToArray(),
                data = dt
            };
        }

        private static DataTable GetDataTableFromJToken(JToken result)
        {
            var dt = new DataTable();

            var cols = new System.Collections.Generic.List<DataColumn>();
            foreach (var c in result?["columns"].ValOrEmpty() ?? Array.Empty<JToken>())
            {
                // A missing type name becomes System.String, and a name Type.GetType cannot
                // resolve also falls back to string, so an unknown column type still yields a
                // column.
                cols.Add(dt.Columns.Add(c["name"]?.ToString(), Type.GetType(c["type"]?.ToString() ?? "System.String") ?? typeof(string)));
            }

            foreach (var row in result?["data"].ValOrEmpty() ?? Array.Empty<JToken>())
            {
                // Values are looked up by column name, in column order. A JSON null becomes
                // DBNull.Value, and other values are converted to the column's type, so 42 in an
                // Int32 column is stored as an int.
                dt.Rows.Add(cols.Select(column => row[column.ColumnName]?.Type == JTokenType.Null ? DBNull.Value : row[column.ColumnName]?.ToObject(column.DataType)).ToArray());
            }
            
            return dt;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DataTable) || objectType == typeof(DataSet);
        }
    }
}
