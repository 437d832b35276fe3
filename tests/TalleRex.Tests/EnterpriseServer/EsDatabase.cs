using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin.DependencyInjection;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Enterprise Server layer as a portal server registers it (AddEsClient), on a SQLite file of its own that the
/// MigrationManager creates, as at a first start.
/// </summary>
public sealed class EsDatabase : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), $"tallerex-test-{Guid.NewGuid():N}.db");

    public ServiceProvider Services { get; }

    public EsDatabase()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ConnectionStrings:EnterpriseServer"] = $"Data Source={path}" })
            .Build();
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddLogging();
        services.AddEsClient();
        Services = services.BuildServiceProvider();

        using var scope = Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IMigrationManager>().EnsureDatabase();
    }

    /// <summary>
    /// A scope (one request); with a user id, signed in as that user, as the portal server's start fills it.
    /// </summary>
    public IServiceScope Scope(int userId = 0, UserRole role = UserRole.Administrator, int effectiveUserId = 0, bool isPeer = false)
    {
        var scope = Services.CreateScope();
        if (userId > 0)
            scope.ServiceProvider.GetRequiredService<SecurityContext>().SetUser(userId, effectiveUserId, role, isPeer, null);
        return scope;
    }

    public void Dispose()
    {
        Services.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(path);
    }
}
