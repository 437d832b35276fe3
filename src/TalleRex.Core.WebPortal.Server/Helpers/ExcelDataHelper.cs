using System.Data;
using System.Text;
using ExcelDataReader;

namespace TalleRex.Core.WebPortal.Server.Helpers;
public class ExcelDataHelper
{
	private readonly DataSet _dataSet;

	public IEnumerable<string> GetWorksheetNames
	{
		get
		{
			return _dataSet.Tables.Cast<DataTable>().Select(table => table.TableName);
		}
	}

	public ExcelDataHelper(byte[] fileBytes, bool isFirstRowAsColumnNames)
	{
		// ExcelDataReader needs the code-page encodings to read older workbook formats; repeated
		// registration is harmless.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

		using var stream = new MemoryStream(fileBytes);
		using var reader = ExcelReaderFactory.CreateReader(stream);
		// The whole workbook is loaded into the DataSet here, so nothing reads from the stream
		// after it is disposed.
		_dataSet = reader.AsDataSet(new ExcelDataSetConfiguration
		{
			// Gets or sets a callback to obtain configuration options for a DataTable. 
			ConfigureDataTable = _ => new ExcelDataTableConfiguration
			{
				// Gets or sets a value indicating whether to use a row from the 
				// data as column names.
				UseHeaderRow = isFirstRowAsColumnNames
			}
		});
	}

	private DataTable GetExcelWorkSheet(string workSheetName)
	{
		// A missing sheet throws rather than returning no rows.
		DataTable dataTable = _dataSet.Tables[workSheetName];

		if (dataTable == null)
		{
			throw new InvalidOperationException(
				$"The worksheet {workSheetName} does not exist, has an incorrect name, or does not have any data in the worksheet");
		}

		return dataTable;
	}

	public IEnumerable<DataRow> GetData(string workSheetName)
	{
		var workSheet = GetExcelWorkSheet(workSheetName);
		
		return workSheet.Rows.Cast<DataRow>().Select(row => row);
	}
}
