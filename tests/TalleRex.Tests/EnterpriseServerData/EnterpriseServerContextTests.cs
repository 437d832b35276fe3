using System.Reflection;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.Tests.EnterpriseServerData;

public sealed class EnterpriseServerContextTests : IDisposable
{
    // Foreign keys off, so a test can store rows of one table without their parents.
    private readonly SqliteConnection connection = new("Data Source=:memory:;Foreign Keys=False");

    public EnterpriseServerContextTests() => connection.Open();

    public void Dispose() => connection.Dispose();

    private EnterpriseServerContext NewContext() =>
        new(new DbContextOptionsBuilder<EnterpriseServerContext>().UseSqlite(connection).Options);

    [Fact]
    public void Every_DbSet_is_mapped_with_a_key_and_the_schema_is_created()
    {
        using var context = NewContext();
        var setTypes = typeof(EnterpriseServerContext).GetProperties()
            .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
            .Select(p => p.PropertyType.GetGenericArguments()[0])
            .ToList();

        Assert.True(setTypes.Count > 490);
        foreach (var type in setTypes)
        {
            var entityType = context.Model.FindEntityType(type);
            Assert.True(entityType is not null, type.Name + " is not in the model");
            if (type.GetCustomAttribute<KeylessAttribute>() is null)
                Assert.True(entityType!.FindPrimaryKey() is not null, type.Name + " has no key");
        }

        Assert.True(context.Database.EnsureCreated());
    }

    [Fact]
    public void Soft_deleted_OneDrive_shortcuts_are_filtered_out_of_queries()
    {
        using (var context = NewContext())
        {
            context.Database.EnsureCreated();
            context.SharepointOnlineOneDriveShortcuts.AddRange(
                new SharepointOnlineOneDriveShortcutsEntity { OrgItemId = 1, SiteUrl = "s", ListName = "l", Name = "kept" },
                new SharepointOnlineOneDriveShortcutsEntity { OrgItemId = 1, SiteUrl = "s", ListName = "l", Name = "gone", DeletedAt = DateTime.UtcNow });
            context.SaveChanges();
        }

        using var reader = NewContext();
        Assert.Equal("kept", Assert.Single(reader.SharepointOnlineOneDriveShortcuts).Name);
        Assert.Equal(2, reader.SharepointOnlineOneDriveShortcuts.IgnoreQueryFilters().Count());
    }

    [Fact]
    public void Archived_property_values_take_the_same_column_type_as_live_values()
    {
        using var context = new EnterpriseServerContext(
            new DbContextOptionsBuilder<EnterpriseServerContext>().UseSqlServer("Server=none").Options);
        string ValueColumn<T>() => context.Model.FindEntityType(typeof(T))!.FindProperty("Value")!.GetColumnType();

        Assert.Equal(ValueColumn<AssetManagerAssetPropertiesEntity>(), ValueColumn<AssetManagerArchivedAssetPropertiesEntity>());
    }

    [Fact]
    public void Local_user_memberships_join_user_and_group_on_the_same_device()
    {
        using var context = NewContext();
        var membership = context.Model.FindEntityType(typeof(DeviceLocalUserMemberOfEntity))!;

        var toUser = membership.GetForeignKeys().Single(fk => fk.PrincipalEntityType.ClrType == typeof(DeviceLocalUserEntity));
        var toGroup = membership.GetForeignKeys().Single(fk => fk.PrincipalEntityType.ClrType == typeof(DeviceLocalGroupEntity));

        Assert.Equal(["DeviceId", "UserSID"], toUser.Properties.Select(p => p.Name));
        Assert.Equal(["DeviceId", "SID"], toUser.PrincipalKey.Properties.Select(p => p.Name));
        Assert.Equal(["DeviceId", "GroupSID"], toGroup.Properties.Select(p => p.Name));
        Assert.Equal(["DeviceId", "SID"], toGroup.PrincipalKey.Properties.Select(p => p.Name));
    }
}
