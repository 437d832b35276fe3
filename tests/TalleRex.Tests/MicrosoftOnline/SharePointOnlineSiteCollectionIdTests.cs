using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Tests.MicrosoftOnline;

public class SharePointOnlineSiteCollectionIdTests
{
    [Fact]
    public void TheIdOfASiteDoesNotDependOnCaseOrATrailingSlash()
    {
        var id = SharePointOnlineSiteCollection.GetId("https://contoso.sharepoint.com/sites/Team");

        Assert.True(id > 0);
        Assert.Equal(id, SharePointOnlineSiteCollection.GetId("https://CONTOSO.sharepoint.com/sites/team/"));
        Assert.NotEqual(id, SharePointOnlineSiteCollection.GetId("https://contoso.sharepoint.com/sites/Team2"));
    }
}
