using Microsoft.Graph.Models;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.MicrosoftOnline;

public class MicrosoftGraphApiClientConversionTests
{
    // Reaches the client's protected Graph conversion; never constructed.
    private sealed class Probe : MicrosoftGraphApiClient
    {
        private Probe() : base("client", "secret", "tenant") { }
        public static O365User ConvertUser(User user) => Convert(user);
    }

    [Fact]
    public void LowestConfirmationRankWins_SoARingShowsItsLeastConfirmedState()
    {
        DeviceUpdateRingApplyState Aggregate(params DeviceUpdateRingApplyState[] states) =>
            states.OrderBy(s => s.GetConfirmationRank()).First();

        Assert.Equal(DeviceUpdateRingApplyState.Conflict, Aggregate(DeviceUpdateRingApplyState.Compliant, DeviceUpdateRingApplyState.Unknown, DeviceUpdateRingApplyState.Conflict));
        Assert.Equal(DeviceUpdateRingApplyState.NonCompliant, Aggregate(DeviceUpdateRingApplyState.NotApplicable, DeviceUpdateRingApplyState.NonCompliant));
        Assert.Equal(DeviceUpdateRingApplyState.NotAssigned, Aggregate(DeviceUpdateRingApplyState.Remediated, DeviceUpdateRingApplyState.NotAssigned));
    }

    [Fact]
    public void GraphUser_ConvertsToO365User_WithFirstBusinessPhoneAndOnPremisesId()
    {
        var signIn = DateTimeOffset.UtcNow.AddDays(-1);
        var user = Probe.ConvertUser(new User
        {
            Id = "obj-1",
            UserPrincipalName = "ann@contoso.example",
            BusinessPhones = ["+1 555 0100 x42", "+1 555 0199"],
            OnPremisesImmutableId = "imm-1",
            OfficeLocation = "B2",
            SignInActivity = new SignInActivity { LastSignInDateTime = signIn }
        });

        Assert.Equal(("obj-1", "ann@contoso.example", "+1 555 0100 x42", "imm-1", "B2", signIn),
            (user.ObjectId, user.UserPrincipalName, user.TelephoneNumber, user.ImmutableId, user.PhysicalDeliveryOfficeName, user.LastSignInDateTime));
        Assert.Null(Probe.ConvertUser(null));
    }
}
