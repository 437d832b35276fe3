/*
 * Parses a whole workbook from a byte array into an in-memory DataSet with one DataTable per
 * worksheet, then serves worksheet names and row sequences from it. All parsing happens once in
 * the constructor, and later calls only read the cached DataSet.
 */
using System.Data;
using System.Text;
using ExcelDataReader;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

public class ExcelDataHelper
{
    private readonly DataSet _dataSet;

    public IEnumerable<string> GetWorksheetNames => _dataSet.Tables.Cast<DataTable>().Select(table => table.TableName);

    public ExcelDataHelper(byte[] fileBytes, bool isFirstRowAsColumnNames)
    {
        // ExcelDataReader needs the code-pages provider on .NET Core to decode legacy encodings in
        // older .xls files.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        using (var stream = new MemoryStream(fileBytes))
        {
            using IExcelDataReader excelReader = ExcelReaderFactory.CreateReader(stream);

            // With UseHeaderRow true, each sheet's first row becomes the column names instead of a
            // data row.
            _dataSet = excelReader.AsDataSet(new ExcelDataSetConfiguration()
            {
                ConfigureDataTable = (_) => new ExcelDataTableConfiguration
                {
                    UseHeaderRow = isFirstRowAsColumnNames
                }
            });
        }
    }

    private DataTable GetExcelWorkSheet(string workSheetName)
    {
        // The Tables indexer returns null for an unknown name, which the check below turns into an
        // exception.
        var workSheet = _dataSet.Tables[workSheetName];

        if (workSheet is null)
        {
            throw new InvalidOperationException($"The worksheet {workSheetName} does not exist, has an incorrect name, or does not have any data in the worksheet");
        }

        return workSheet;
    }

    public IEnumerable<DataRow> GetData(string workSheetName)
    {
        var workSheet = GetExcelWorkSheet(workSheetName);

        return workSheet.Rows.Cast<DataRow>().Select(row => row);
    }
}
