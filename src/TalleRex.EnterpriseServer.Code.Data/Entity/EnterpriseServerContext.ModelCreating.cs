using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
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

        // An entity written without nullable annotations (no string? in it) keeps its strings optional, as its
        // table has them; the annotated ones say which strings may be null.
        var nullability = new NullabilityInfoContext();
        foreach (var entity in modelBuilder.Model.GetEntityTypes())
        {
            var strings = entity.GetProperties().Where(p => p.ClrType == typeof(string) && p.PropertyInfo != null).ToList();
            if (strings.Any(p => nullability.Create(p.PropertyInfo!).WriteState == NullabilityState.Nullable))
                continue;
            foreach (var property in strings.Where(p => !p.IsKey() && p.PropertyInfo!.GetCustomAttribute<RequiredAttribute>() == null))
                property.IsNullable = true;
        }
    }

    partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
}
