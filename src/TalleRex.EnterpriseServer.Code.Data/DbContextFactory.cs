using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Data;

/// <summary>
/// Makes contexts of their own (not the scope's) on the database that the scope's context options name.
/// </summary>
public class DbContextFactory : IDbContextFactory
{
    private readonly DbContextOptions<EnterpriseServerContext> _options;

    public DbContextFactory(DbContextOptions<EnterpriseServerContext> options)
    {
        _options = options;
    }

    public EnterpriseServerContext Create() => new(_options);
}
