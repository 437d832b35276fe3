using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Data.Entity.Extensions;

namespace TalleRex.Tests.EnterpriseServerData;

public class EntityToDataExtensionsTests
{
    public class Quota
    {
        public int QuotaID { get; set; }

        public decimal? Value { get; set; }

        [NotMapped]
        public bool Unlimited => Value is null;
    }

    public class Other
    {
        public string Text { get; set; } = "";
    }

    [Fact]
    public void ToDataTable_has_a_column_per_mapped_property_and_skips_null_items()
    {
        var table = new[] { new Quota { QuotaID = 1, Value = 5m }, null, new Quota { QuotaID = 2 } }.ToDataTable();

        Assert.Equal(["QuotaID", "Value"], table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(typeof(int), table.Columns["QuotaID"]!.DataType);
        Assert.Equal(2, table.Rows.Count);
        Assert.Equal(5m, table.Rows[0]["Value"]);
        Assert.Equal(DBNull.Value, table.Rows[1]["Value"]);
    }

    [Fact]
    public void Loading_a_type_reshapes_a_table_and_drops_its_rows()
    {
        var table = new[] { new Quota { QuotaID = 1 } }.ToDataTable();

        table.Load(typeof(Other));

        Assert.Empty(table.Rows);
        Assert.Equal("Text", Assert.Single(table.Columns.Cast<DataColumn>()).ColumnName);
    }

    [Fact]
    public void A_row_of_another_type_does_not_fit_the_table()
    {
        var table = EntityToDataExtensions.DataTable<Quota>();

        Assert.ThrowsAny<ArgumentException>(() => table.NewRow(new Other { Text = "x" }));
    }

    [Fact]
    public void TruncateExcessLength_cuts_to_the_StringLength_of_the_property()
    {
        var address = new string('1', 60);

        Assert.Equal(50, address.TruncateExcessLength<AccessItemsEntity>(nameof(AccessItemsEntity.IPAddress))!.Length);
        Assert.Equal(address, address.TruncateExcessLength<AccessItemsEntity>(nameof(AccessItemsEntity.Comment)));
        Assert.Null("  ".TruncateExcessLength<AccessItemsEntity>(nameof(AccessItemsEntity.IPAddress)));
    }
}
