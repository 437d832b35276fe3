using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.Tests.EnterpriseServerData;

public class EntityDataReaderTests
{
    public class Row
    {
        public int UserID { get; set; }

        public string? Name { get; set; }

        [NotMapped]
        public string Display => Name + "#" + UserID;
    }

    private static List<Row> Rows() => [new() { UserID = 1, Name = "a" }, new() { UserID = 2, Name = null }];

    [Fact]
    public void Reads_mapped_properties_row_by_row_with_nulls_as_DBNull()
    {
        using var reader = Rows().ToDataReader();

        Assert.Equal(2, reader.FieldCount);
        Assert.Equal(["UserID", "Name"], Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
        Assert.Equal(typeof(int), reader.GetFieldType(0));

        Assert.True(reader.Read());
        Assert.Equal(1, reader.GetInt32(0));
        Assert.Equal("a", reader["Name"]);
        Assert.True(reader.Read());
        Assert.Equal(DBNull.Value, reader["Name"]);
        Assert.True(reader.IsDBNull(1));
        Assert.Equal(string.Empty, reader.GetString(1));
        Assert.False(reader.Read());
    }

    [Fact]
    public void GetOrdinal_prefers_exact_case_then_ignores_case_and_rejects_unknown_names()
    {
        using var reader = Rows().ToDataReader();

        Assert.Equal(0, reader.GetOrdinal("UserID"));
        Assert.Equal(0, reader.GetOrdinal("userid"));
        Assert.Throws<IndexOutOfRangeException>(() => reader.GetOrdinal("Display"));
    }

    [Fact]
    public void GetValues_copies_what_fits_and_returns_the_field_count()
    {
        using var reader = Rows().ToDataReader();
        reader.Read();
        reader.Read();

        var values = new object[1];
        Assert.Equal(2, reader.GetValues(values));
        Assert.Equal(2, values[0]);

        var all = new object[2];
        reader.GetValues(all);
        Assert.Null(all[1]);
    }

    [Fact]
    public void RecordsAffected_counts_the_rows_and_restarts_reading()
    {
        using var reader = Rows().ToDataReader();
        reader.Read();
        reader.Read();

        Assert.Equal(2, reader.RecordsAffected);
        Assert.True(reader.Read());
        Assert.Equal(1, reader.GetInt32(0));
    }

    [Fact]
    public void There_is_one_result_set_and_Close_marks_the_reader_closed()
    {
        var reader = Rows().ToDataReader();

        Assert.False(reader.NextResult());
        Assert.False(reader.Read());
        reader.Dispose();
        Assert.True(reader.IsClosed);
    }

    [Fact]
    public void A_DataTable_loads_the_readers_rows_under_its_field_names()
    {
        var table = new DataTable();
        table.Load(Rows().ToDataReader());

        Assert.Equal(["UserID", "Name"], table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(typeof(int), table.Columns["UserID"]!.DataType);
        Assert.Equal([1, 2], table.Rows.Cast<DataRow>().Select(r => (int)r["UserID"]));
        Assert.Equal(DBNull.Value, table.Rows[1]["Name"]);
    }

    public class Blob
    {
        public byte[]? Data { get; set; }

        public string? Text { get; set; }
    }

    [Fact]
    public void Chunked_reads_stop_at_the_fields_end_and_a_null_buffer_gives_its_length()
    {
        using var reader = new[] { new Blob { Data = [1, 2, 3], Text = "abc" } }.ToDataReader();
        reader.Read();

        Assert.Equal(3, reader.GetBytes(0, 0, null, 0, 0));
        var bytes = new byte[8];
        Assert.Equal(2, reader.GetBytes(0, 1, bytes, 0, 8));
        Assert.Equal(new byte[] { 2, 3, 0 }, bytes[..3]);

        Assert.Equal(3, reader.GetChars(1, 0, null, 0, 0));
        var chars = new char[8];
        Assert.Equal(2, reader.GetChars(1, 1, chars, 0, 8));
        Assert.Equal("bc", new string(chars, 0, 2));
    }
}
