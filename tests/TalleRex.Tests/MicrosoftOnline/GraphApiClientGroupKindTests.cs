using System.Reflection;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;

namespace TalleRex.Tests.MicrosoftOnline;

public class GraphApiClientGroupKindTests
{
    // Records the IGraphApiClient calls the group-kind extensions make.
    public class RecordingClient : DispatchProxy
    {
        public readonly List<string> Calls = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            Calls.Add(targetMethod!.Name + "(" + string.Join(",", args!.Select(a => a?.ToString() ?? "null")) + ")");
            return targetMethod.ReturnType == typeof(string) ? "id" : null;
        }
    }

    private static (IGraphApiClient Client, List<string> Calls) Recorder()
    {
        var client = DispatchProxy.Create<IGraphApiClient, RecordingClient>();
        return (client, ((RecordingClient)(object)client).Calls);
    }

    [Fact]
    public void ASecurityGroupIsCreatedAndFoundAsNotMailEnabled()
    {
        var (client, calls) = Recorder();

        client.CreateGroup("Staff", "notes", "staff", isSecurityGroup: true, o365GroupIsPublic: true);
        client.GetGroup("Staff", isSecurityGroup: true);

        Assert.Equal(new[] { "CreateGroup(Staff,notes,staff,False,True)", "GetGroup(Staff,False)" }, calls);
    }

    [Fact]
    public void AMicrosoft365GroupIsCreatedWithItsVisibilityAndFoundAsMailEnabled()
    {
        var (client, calls) = Recorder();

        client.CreateGroup("Team", "notes", "team", isSecurityGroup: false, o365GroupIsPublic: false);
        client.GetGroup("Team", isSecurityGroup: false);

        Assert.Equal(new[] { "CreateMicrosoft365Group(Team,team,notes,False)", "GetGroup(Team,True)" }, calls);
    }
}
