namespace TalleRex.Tests.Foundation;

/// <summary>040 DataTableJsonConverter: tables cross the wire whole, but only with harmless column types.</summary>
public class DataTableJsonConverterTests
{
	private static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new() { Converters = [new TalleRex.Base.BaseProxy.Base.DataTableJsonConverter()] };

	[Fact]
	public void DataSet_RoundTripsItsTablesColumnsAndNulls()
	{
		var table = new System.Data.DataTable("Sites");
		table.Columns.Add("Id", typeof(int));
		table.Columns.Add("Name", typeof(string));
		table.Rows.Add(1, "a");
		table.Rows.Add(2, DBNull.Value);
		var set = new System.Data.DataSet();
		set.Tables.Add(table);

		string json = Newtonsoft.Json.JsonConvert.SerializeObject(set, Settings);
		var back = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Data.DataSet>(json, Settings)!;

		var sites = back.Tables["Sites"]!;
		Assert.Equal(typeof(int), sites.Columns["Id"]!.DataType);
		Assert.Equal(2, sites.Rows[1]["Id"]);
		Assert.Equal(DBNull.Value, sites.Rows[1]["Name"]);
	}

	[Fact]
	public void ColumnOfAnOutsideType_IsRefused()
	{
		string json = "{\"columns\":[{\"name\":\"f\",\"type\":\"System.IO.FileInfo\"}],\"data\":[]}";

		Assert.Throws<Newtonsoft.Json.JsonSerializationException>(() =>
			Newtonsoft.Json.JsonConvert.DeserializeObject<System.Data.DataTable>(json, Settings));
	}
}
