using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Connectors;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esConnectors and esPasswords reach the service that owns each call through esConnectorsController /
/// esPasswordsController.
/// </summary>
public class ConnectorsAndPasswordsDelegationTests
{
    [Fact]
    public async Task Connector_recommendations_and_sync_come_from_their_own_services()
    {
        var recommendations = new FakeRecommendations();
        var sync = new FakeSync();
        var connectors = new esConnectors(null!, recommendations, null!, sync, null!);

        var found = await connectors.GetRecommendationsAsync(7);
        var synced = await connectors.SyncOrganizationAsync(8);

        Assert.Equal(["UnusedSeat"], found.Select(r => r.Type));
        Assert.Equal(7, recommendations.OrgItemId);
        Assert.Equal(["synced 8"], synced.Lines);
    }

    [Fact]
    public async Task Password_log_comes_from_the_password_log_service()
    {
        var log = new FakePasswordsLog();

        var page = await new esPasswords(null!, log, null!).GetPasswordsLogPagedAsync(3, "Comment", "x", "CreatedDate", 10, 5);

        Assert.Equal((3, "Comment", "x", "CreatedDate", 10, 5), log.Args);
        Assert.Equal(1, page.Count);
    }

    private class FakeRecommendations : IConnectorRecommendationService
    {
        public int OrgItemId;

        public IList<ConnectorRecommendationInfo> GetRecommendations(int orgItemId)
        {
            OrgItemId = orgItemId;
            return [new ConnectorRecommendationInfo { Type = "UnusedSeat" }];
        }
    }

    private class FakeSync : IConnectorSyncService
    {
        public Task<ConnectorSyncResultInfo> SyncOrganization(int orgItemId) =>
            Task.FromResult(new ConnectorSyncResultInfo { Success = true, Lines = [$"synced {orgItemId}"] });
    }

    private class FakePasswordsLog : IPasswordsLogController
    {
        public (int, string, string, string, int, int) Args;

        public PasswordsLogPaged GetPasswordsLogPaged(int passwordId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            Args = (passwordId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            return new PasswordsLogPaged { Count = 1, Items = [new PasswordsLog { Comment = "viewed" }] };
        }
    }
}
