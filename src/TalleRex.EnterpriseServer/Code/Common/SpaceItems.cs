using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Common;

/// <summary>
/// The service items that the services keep for a space: one row per provider object, typed by
/// the provider class, so that the space's quotas count them and the package pages list them.
/// </summary>
internal static class SpaceItems
{
    /// <summary>The ServiceItemTypes row of the provider class, added in the group when a new database holds none yet.</summary>
    public static int TypeId(EnterpriseServerContext db, Type type, string groupName)
    {
        var prefix = type.FullName!;
        var id = db.ServiceItemTypes.Where(t => t.TypeName != null && (t.TypeName == prefix || t.TypeName.StartsWith(prefix + ",")))
            .Select(t => (int?)t.ItemTypeID).FirstOrDefault();
        if (id != null)
            return id.Value;
        var row = new ServiceItemTypesEntity
        {
            GroupID = db.ResourceGroups.Where(g => g.GroupName == groupName).Select(g => (int?)g.GroupID).FirstOrDefault(),
            DisplayName = type.Name,
            TypeName = $"{type.FullName}, {type.Assembly.GetName().Name}",
            TypeOrder = 1,
            Suspendable = true,
            Disposable = true,
            Searchable = true,
            Importable = true,
            Backupable = true,
        };
        db.ServiceItemTypes.Add(row);
        db.SaveChanges();
        return row.ItemTypeID;
    }

    public static ServiceItemsEntity? Find(EnterpriseServerContext db, int itemId, int typeId) =>
        db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId && i.ItemTypeID == typeId);

    /// <summary>The items of the type in the space, and in its nested spaces when <paramref name="recursive"/>.</summary>
    public static List<ServiceItemsEntity> InSpace(EnterpriseServerContext db, int packageId, int typeId, bool recursive)
    {
        var spaces = recursive ? PackageController.NestedPackageIds(db, packageId) : [packageId];
        return db.ServiceItems.Where(i => i.PackageID != null && spaces.Contains(i.PackageID.Value) && i.ItemTypeID == typeId)
            .OrderBy(i => i.ItemName).ToList();
    }

    /// <summary>What the space and its nested spaces hold of the type, as the quota counts it.</summary>
    public static int Count(EnterpriseServerContext db, int packageId, int typeId) => InSpace(db, packageId, typeId, true).Count;

    /// <summary>0 when the space may hold one more item of the type under the quota, else the quota error.</summary>
    public static int CheckQuota(EnterpriseServerContext db, IPackageController packages, int packageId, string quotaName, int typeId)
    {
        var quota = packages.GetPackageQuota(packageId, quotaName);
        if (quota == null || quota.QuotaAllocatedValue == -1)
            return 0;
        return Count(db, packageId, typeId) >= quota.QuotaAllocatedValue ? PackageController.ErrorQuotaExceeded : 0;
    }

    public static Dictionary<string, string> Properties(EnterpriseServerContext db, int itemId) =>
        db.ServiceItemProperties.Where(p => p.ItemID == itemId).ToList()
            .GroupBy(p => p.PropertyName, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Last().PropertyValue ?? "", StringComparer.OrdinalIgnoreCase);

    /// <summary>Sets the named properties of the item, a null value removing one; the others stay.</summary>
    public static void SetProperties(EnterpriseServerContext db, int itemId, IDictionary<string, string?> values)
    {
        foreach (var (name, value) in values)
        {
            db.ServiceItemProperties.RemoveRange(db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == name));
            if (value != null)
                db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = name, PropertyValue = value });
        }
        db.SaveChanges();
    }

    public static int Add(EnterpriseServerContext db, int packageId, int serviceId, int typeId, string name, IDictionary<string, string?>? properties = null)
    {
        var entity = new ServiceItemsEntity
        {
            PackageID = packageId,
            ServiceID = serviceId,
            ItemTypeID = typeId,
            ItemName = name,
            CreatedDate = DateTime.UtcNow,
        };
        db.ServiceItems.Add(entity);
        db.SaveChanges();
        if (properties != null)
            SetProperties(db, entity.ItemID, properties);
        return entity.ItemID;
    }

    public static void Remove(EnterpriseServerContext db, int itemId)
    {
        db.ServiceItemProperties.RemoveRange(db.ServiceItemProperties.Where(p => p.ItemID == itemId));
        db.ServiceItems.RemoveRange(db.ServiceItems.Where(i => i.ItemID == itemId));
        db.SaveChanges();
    }

    /// <summary>
    /// The item as Core.Server's ServiceProvider calls take it: its type's name, and its ids, name and stored properties
    /// that its type can take, as "Name=Value"; null where the type is none of the providers' item classes.
    /// </summary>
    public static SoapServiceProviderItem? Wrap(EnterpriseServerContext db, ServiceItemsEntity item, string typeName)
    {
        var type = Type.GetType(typeName, false);
        if (type == null || !typeof(ServiceProviderItem).IsAssignableFrom(type))
            return null;
        bool Takes(string name) => type.GetProperty(name) is { CanWrite: true } p
            && (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType) is var t && (t.IsPrimitive || t.IsEnum || t == typeof(string));
        var values = new Dictionary<string, string>(Properties(db, item.ItemID), StringComparer.Ordinal)
        {
            [nameof(ServiceProviderItem.Id)] = item.ItemID.ToString(CultureInfo.InvariantCulture),
            [nameof(ServiceProviderItem.Name)] = item.ItemName ?? "",
            [nameof(ServiceProviderItem.PackageId)] = (item.PackageID ?? 0).ToString(CultureInfo.InvariantCulture),
            [nameof(ServiceProviderItem.ServiceId)] = (item.ServiceID ?? 0).ToString(CultureInfo.InvariantCulture),
        };
        return new SoapServiceProviderItem { TypeName = typeName, Properties = values.Where(v => Takes(v.Key)).Select(v => $"{v.Key}={v.Value}").ToArray() };
    }

    /// <summary>The item's ids, name, group and date on the provider object.</summary>
    public static T Fill<T>(T target, ServiceItemsEntity item, string groupName) where T : ServiceProviderItem
    {
        target.Id = item.ItemID;
        target.TypeId = item.ItemTypeID ?? 0;
        target.PackageId = item.PackageID ?? 0;
        target.ServiceId = item.ServiceID ?? 0;
        target.Name = item.ItemName!;
        target.GroupName = groupName;
        target.CreatedDate = item.CreatedDate ?? default;
        return target;
    }
}
