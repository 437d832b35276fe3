using TalleRex.Base.Utilities;

namespace TalleRex.Tests.Providers;

public class MatomoStringUtilsTests
{
    [Fact]
    public void Statistics_url_variables_are_replaced_ignoring_case()
    {
        var url = StringUtils.ReplaceStringVariable("[MatomoUrl]/index.php?idSite=[SITE_ID]&x=[site_id]]", "site_id", "7");

        Assert.Equal("[MatomoUrl]/index.php?idSite=7&x=7", url);
        Assert.Equal("a$1b", StringUtils.ReplaceStringVariable("a[v]b", "v", "$1"));
        Assert.Equal("ab", StringUtils.ReplaceStringVariable("a[v]b", "v", null));
    }
}
