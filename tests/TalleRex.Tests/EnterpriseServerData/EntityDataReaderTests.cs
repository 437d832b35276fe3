using System.ComponentModel.DataAnnotations.Schema;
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
}
