using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Tests.MicrosoftOnline;

public class SecurityAlertsV2MapperTests
{
    [Fact]
    public void ToLegacyItem_KeepsUserEvidenceOnlyAndMapsStatusAndProvider()
    {
        var alert = new GraphSecurityAlertV2Item
        {
            Id = "a1",
            Status = "new",
            ServiceSource = "microsoftDefenderForOffice365",
            Categories = new[] { "Phishing" },
            AlertWebUrl = "https://security.example/alerts/a1",
            Evidence = new[]
            {
                new GraphSecurityAlertV2Evidence { OdataType = "#microsoft.graph.security.ipEvidence" },
                new GraphSecurityAlertV2Evidence
                {
                    OdataType = "#microsoft.graph.security.userEvidence",
                    UserAccount = new GraphSecurityAlertV2UserAccount { UserPrincipalName = "u@contoso.example", UserSid = "S-1-5-21" }
                }
            }
        };

        var legacy = GraphSecurityAlertsV2Mapper.ToLegacyItem(alert);

        Assert.Equal("newAlert", legacy.Status);
        Assert.Equal("Phishing", legacy.Category);
        Assert.Equal("microsoftDefenderForOffice365", legacy.VendorInformation.Provider);
        Assert.Equal(new[] { "https://security.example/alerts/a1" }, legacy.SourceMaterials);
        var user = Assert.Single(legacy.UserStates);
        Assert.Equal("S-1-5-21", user.OnPremisesSecurityIdentifier);
    }

    [Theory]
    [InlineData("newAlert", "new")]
    [InlineData("dismissed", "resolved")]
    [InlineData("unknown", null)]
    public void ToV2Status_TranslatesLegacyValues(string legacy, string? expected)
    {
        Assert.Equal(expected, GraphSecurityAlertsV2Mapper.ToV2Status(legacy));
    }

    [Fact]
    public void BuildFilter_EscapesQuotesAndJoinsClauses()
    {
        var filter = GraphSecurityAlertsV2Mapper.BuildFilter(null,
            GraphSecurityAlertsV2Mapper.ToServiceSource("Microsoft Cloud App Security"), "it's");

        Assert.Equal("(serviceSource eq 'microsoftDefenderForCloudApps') and (status eq 'it''s')", filter);
    }
}
