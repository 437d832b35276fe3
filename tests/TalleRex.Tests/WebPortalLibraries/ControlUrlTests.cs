using System.Collections.Specialized;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalLibraries;

public class ControlUrlTests
{
    [Fact]
    public void BuildUrl_ThenParse_GivesBackTheRegisteredControlIdsAndQuery()
    {
        var url = UrlInfo.BuildUrl(Control.ScheduledTasks_Edit, packageId: 5, orgItemId: 0,
            queryParams: new QueryParams { { QueryParam.PasswordChanged, "True" } });

        var info = UrlInfo.Parse(url);

        Assert.StartsWith("scheduledtasks/edit?", url);
        Assert.Same(Control.ScheduledTasks_Edit, info.Control);
        Assert.Equal(5, info.PackageId);
        Assert.Null(info.OrgId);
        Assert.Equal("True", info.Query[QueryParam.PasswordChanged]);
    }

    [Fact]
    public void Control_BuiltFromAddress_KeepsTheAddressEvenWhereTheNamesDiffer()
    {
        Assert.Equal("home/index", Control.Home_Index.BlazorUrl);
        Assert.Equal("loggedinuserdetails/index", UrlInfo.BuildUrl(Control.LoggedUserDetails_Index));
        Assert.Contains(Control.SpaceFileManager_Index, Control.Controls);
    }

    [Fact]
    public void Parse_UnregisteredView_GetsANewControl_AndGetDefaultPrefersIndex()
    {
        var unknown = Control.Parse("scheduledtasks", "nosuchview");

        Assert.DoesNotContain(unknown, Control.Controls);
        Assert.Equal("scheduledtasks/nosuchview", unknown.BlazorUrl);
        Assert.Same(Control.ScheduledTasks_Index, Control.GetDefault(Control.ScheduledTasks_Edit.Page));
        Assert.Same(Control.ScheduledTasks_Index, Control.Parse("scheduledtasks", null));
    }

    [Fact]
    public void QueryParams_Parse_TakesTheControlScopedParamOnlyOnItsControl()
    {
        var query = new NameValueCollection { { "addons", "1,2" } };

        var onSummary = QueryParams.Parse(Control.Ecommerce_SubscriptionsAddSummary, query);
        var elsewhere = QueryParams.Parse(Control.Home_Index, query);

        Assert.Same(QueryParam.Ecommerce_Subscription_Addons, onSummary.Keys.Single());
        Assert.NotSame(QueryParam.Ecommerce_Subscription_Addons, elsewhere.Keys.Single());
        Assert.Null(elsewhere[QueryParam.PackageId]);
    }
}
