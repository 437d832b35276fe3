// Stand-in for ExcelDataReader.DataSet (not served here): the options of AsDataSet that its callers set.
namespace ExcelDataReader;

public class ExcelDataSetConfiguration
{
    /// <summary>Gives the options of each worksheet's table; null takes the defaults.</summary>
    public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
}

public class ExcelDataTableConfiguration
{
    /// <summary>The first row names the columns instead of being data.</summary>
    public bool UseHeaderRow { get; set; }
}
