using TalleRex.Core.Providers.MicrosoftOnline;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Tests.MicrosoftOnline;

public class MicrosoftOnlineServicesModelRulesTests
{
    [Theory]
    [InlineData("group@contoso.com", null, true)]
    [InlineData(null, "+15550100", true)]
    [InlineData(" ", "", false)]
    public void EmergencyCallingPolicy_NeedsAGroupOrADialOutNumber(string group, string number, bool expected)
    {
        var policy = new EmergencyCallingPolicy { NotificationGroup = group, NotificationDialOutNumber = number };

        Assert.Equal(expected, policy.IsValid());
    }

    [Fact]
    public void SensitivityLabelDeployment_AddErrorKeepsTheMessageButLeavesSuccessToTheCaller()
    {
        var result = new SensitivityLabelDeploymentResult { IsSuccess = true };

        result.AddError("footer not applied");
        result.AddError("policy failed", new InvalidOperationException("boom"));

        Assert.True(result.IsSuccess);
        Assert.Equal(["footer not applied", "policy failed"], result.ErrorMessages);
        Assert.Contains("boom", result.Exception);
    }

    [Fact]
    public void RestoreSession_FailedArtifactDetailsAreTheFailedArtifacts()
    {
        var session = new M365BackupRestoreSession
        {
            Artifacts = [new() { Id = "a", Failed = false }, new() { Id = "b", Failed = true }]
        };

        Assert.Equal(["b"], session.FailedArtifactDetails.Select(a => a.Id));
    }

    [Fact]
    public void OrganizationUserComparer_IdsThatDifferOnlyInCaseAreOneUser()
    {
        OrganizationUser[] users = [new() { AzureObjectId = "A1B2C3D4-0000-0000-0000-000000000001" },
            new() { AzureObjectId = "a1b2c3d4-0000-0000-0000-000000000001" }];

        Assert.Single(users.Distinct(new OrganizationUserEqualityComparer()));
    }
}
