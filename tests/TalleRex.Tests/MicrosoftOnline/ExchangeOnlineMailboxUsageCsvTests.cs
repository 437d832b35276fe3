using System.Globalization;
using CsvHelper;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.MicrosoftOnline;

public class ExchangeOnlineMailboxUsageCsvTests
{
    private const string Header =
        "Report Refresh Date,User Principal Name,Display Name,Is Deleted,Deleted Date,Created Date,Last Activity Date,Item Count,Storage Used (Byte),Deleted Item Count,Deleted Item Size (Byte),Has Archive,Report Period";

    private static MailboxUsageDetail[] Read(params string[] rows)
    {
        using var reader = new StringReader(Header + "\n" + string.Join("\n", rows));
        using var csv = new CsvReader(reader, CultureInfo.InvariantCulture);
        csv.Context.RegisterClassMap<MailboxUsageDetailCsvMap>();
        return csv.GetRecords<MailboxUsageDetail>().ToArray();
    }

    [Fact]
    public void MapsTheReportColumnsByTheirSpacedNames()
    {
        var row = Read("2026-12-01,ann@contoso.example,Ann,False,,2024-05-01,2026-11-30,120,2048,3,512,True,7").Single();

        Assert.Equal("ann@contoso.example", row.UserPrincipalName);
        Assert.Equal("Ann", row.DisplayName);
        Assert.Equal(new DateTime(2024, 5, 1), row.CreatedDate);
        Assert.Null(row.DeletedDate);
        Assert.Equal(120, row.ItemCount);
        Assert.Equal(2048, row.StorageUsedInBytes);
        Assert.Equal(3, row.DeletedItemCount);
        Assert.Equal(512, row.DeletedItemSizeInByte);
        Assert.True(row.HasArchive);
    }

    [Fact]
    public void BlankOrMalformedNumbersAndFlagsReadAsZeroAndFalse()
    {
        var row = Read("2026-12-01,bob@contoso.example,Bob,Yes,,,,,\"1,024\",99999999999999999999,x,,7").Single();

        Assert.False(row.IsDeleted);
        Assert.Equal(0, row.ItemCount);
        Assert.Equal(0, row.StorageUsedInBytes);
        Assert.Equal(0, row.DeletedItemCount);
        Assert.Equal(0, row.DeletedItemSizeInByte);
        Assert.False(row.HasArchive);
    }
}
