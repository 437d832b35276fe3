using PnP.Framework.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Tests.MicrosoftOnline;

public class SharePointOnlineApiClientTests
{
    private const string SiteUrl = "https://contoso.sharepoint.com/sites/team";

    [Fact]
    public void SiteCollectionStorageIsConvertedToWholeUnits()
    {
        var site = new SiteEntity
        {
            Url = SiteUrl, SiteOwnerLogin = "ann@contoso.com", Lcid = 1033,
            StorageUsage = 2047, StorageMaximumLevel = 10240, StorageWarningLevel = 9216
        };

        var converted = ConvertCentre.Get(site);

        Assert.Equal(SharePointOnlineSiteCollection.GetId(SiteUrl), converted.Id);
        Assert.Equal("ann@contoso.com", converted.OwnerEmail);
        Assert.Equal((1L, 10L, 9L), (converted.Diskspace, converted.MaxSiteStorage.Value, converted.WarningStorage));
    }

    [Fact]
    public void GroupMissingLibraryGivesErrorAndTenantClaim()
    {
        using var client = new SharePointOnlineApiClient(SiteUrl,
            new ApplicationCredentials { ApplicationId = "app", TenantId = "tenant" });
        var group = new ExchangeAccount
            { AccountType = ExchangeAccountType.SecurityGroup, AzureObjectId = "5d1f", UserPrincipalName = "sales@contoso.com" };

        var result = client.GetListUserPermissions(group, Guid.NewGuid());

        Assert.Equal("c:0t.c|tenant|5d1f", result.Result.User.UserPrincipalName);
        Assert.Empty(result.Result.PermissionLevels);
        Assert.Contains(result.Log.Records, e => e.Level == ExternalLogLevel.Error);
    }
}
