using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;

public partial class EnterpriseServerContext : DbContext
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
