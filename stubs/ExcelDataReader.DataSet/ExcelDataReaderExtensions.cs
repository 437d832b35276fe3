// Stand-in for ExcelDataReader.DataSet (not served here): reads every worksheet into a DataTable of a DataSet.
using System.Data;

namespace ExcelDataReader;

public static class ExcelDataReaderExtensions
{
    public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
    {
        var dataSet = new DataSet();
        do
        {
            var tableConfiguration = configuration?.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
            dataSet.Tables.Add(ReadTable(self, tableConfiguration));
        }
        while (self.NextResult());
        return dataSet;
    }

    private static DataTable ReadTable(IExcelDataReader reader, ExcelDataTableConfiguration configuration)
    {
        var table = new DataTable(reader.Name);
        bool first = true;
        while (reader.Read())
        {
            if (first)
            {
                first = false;
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = configuration.UseHeaderRow ? Convert.ToString(reader.GetValue(i)) : null;
                    if (string.IsNullOrEmpty(name))
                        name = $"Column{i}";
                    // Repeated header names get the column's index so every column stays reachable.
                    if (table.Columns.Contains(name))
                        name = $"{name}_{i}";
                    table.Columns.Add(name, typeof(object));
                }
                if (configuration.UseHeaderRow)
                    continue;
            }

            var values = new object[table.Columns.Count];
            for (int i = 0; i < values.Length && i < reader.FieldCount; i++)
                values[i] = reader.GetValue(i) ?? DBNull.Value;
            table.Rows.Add(values);
        }
        return table;
    }
}
