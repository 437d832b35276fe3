using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments;
using TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;

namespace TalleRex.Tests.MicrosoftOnline;

public class IntuneAssignmentMappingTests
{
    [Fact]
    public void ToAppAssignment_SplitsRequiredAndAvailableAndDropsUninstall()
    {
        var g1 = Guid.NewGuid();
        var g2 = Guid.NewGuid();
        var assignments = new List<AppAssignmentApi>
        {
            new() { Intent = AppAssignmentIntent.Required, Target = new GroupAssignmentTarget { GroupId = g1.ToString() } },
            new() { Intent = AppAssignmentIntent.Required, Target = new AllDevicesAssignmentTarget() },
            new() { Intent = AppAssignmentIntent.Available, Target = new GroupAssignmentTarget { GroupId = g2.ToString() } },
            new() { Intent = AppAssignmentIntent.Available, Target = new AllLicensedUsersAssignmentTarget() },
            new() { Intent = AppAssignmentIntent.Uninstall, Target = new AllDevicesAssignmentTarget() },
        };

        var result = assignments.ToAppAssignment();

        Assert.Equal([g1], result.RequiredGroupIds);
        Assert.True(result.RequiredAllDevices);
        Assert.False(result.RequiredAllUsers);
        Assert.Equal([g2], result.AvailableGroupIds);
        Assert.True(result.AvailableAllUsers);
    }
}
