using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;

/// <summary>The context is the data access that the Exchange facades are handed as <see cref="IDataProvider"/>.</summary>
public partial class EnterpriseServerContext : DbContext, IDataProvider
{
    /// <summary>
    /// The entities carry their mapping in attributes; the IEntityTypeConfiguration classes of the
    /// Configurations namespace are applied by OnModelCreatingPartial.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        OnModelCreatingPartial(modelBuilder);
    }

    partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
}
