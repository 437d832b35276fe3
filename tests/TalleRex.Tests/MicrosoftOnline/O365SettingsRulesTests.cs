using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.MicrosoftOnline;

public class O365SettingsRulesTests
{
    [Theory]
    [InlineData("1.AQABAAEAAAD", true)]
    [InlineData("12.x", true)]
    [InlineData("AQABAAEAAAD", false)]
    [InlineData(".x", false)]
    [InlineData("a1.x", false)]
    [InlineData(null, false)]
    public void BulkToken_VersionPrefixIsDigitsThenDot(string token, bool expected)
    {
        Assert.Equal(expected, OrganizationO365SettingsAzureBulkToken.HasVersionPrefix(token));
    }

    [Fact]
    public void ParseEnumToModel_KeepsUnknownTextWithoutEnumValue()
    {
        var parsed = GraphRestApiParsingHelper.ParseEnumToModel<PasswordResetPoliciesEnabledStatus>(["selected", "bogus"]);

        Assert.Equal(PasswordResetPoliciesEnabledStatus.Selected, parsed[0]!.EnumValue);
        Assert.Null(parsed[1]!.EnumValue);
        Assert.Equal("bogus", parsed[1]!.Value);
    }
}
