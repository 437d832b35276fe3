using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.MicrosoftOnline;

public class AuthorizationPolicyUserConsentHelperTests
{
    [Fact]
    public void MapFromGraph_ReadsTheSelfConsentPolicy()
    {
        Assert.Equal(AuthorizationPolicyUserConsent.AllowUserConsentLowImpact, AuthorizationPolicyUserConsentHelper.MapFromGraph(
            ["ManagePermissionGrantsForOwnedResource.microsoft-dynamically-managed-permissions-for-team", "ManagePermissionGrantsForSelf.microsoft-user-default-low"]));
        Assert.Equal(AuthorizationPolicyUserConsent.DoNotAllowUserConsent, AuthorizationPolicyUserConsentHelper.MapFromGraph(
            ["ManagePermissionGrantsForOwnedResource.microsoft-dynamically-managed-permissions-for-team"]));
        Assert.Null(AuthorizationPolicyUserConsentHelper.MapFromGraph(["ManagePermissionGrantsForSelf.microsoft-user-default-legacy"]));
    }

    [Fact]
    public void Update_KeepsOtherPoliciesAndReplacesSelfConsent()
    {
        var result = AuthorizationPolicyUserConsentHelper.UpdatePermissionGrantPoliciesAssigned(
            ["ManagePermissionGrantsForSelf.microsoft-user-default-low", "ManagePermissionGrantsForOwnedResource.x"],
            AuthorizationPolicyUserConsent.MicrosoftManagedRecommended);
        Assert.Equal(["ManagePermissionGrantsForOwnedResource.x", "ManagePermissionGrantsForSelf.microsoft-user-default-recommended"], result);

        Assert.Equal(["ManagePermissionGrantsForOwnedResource.x"], AuthorizationPolicyUserConsentHelper.UpdatePermissionGrantPoliciesAssigned(
            result, AuthorizationPolicyUserConsent.DoNotAllowUserConsent));
    }
}
