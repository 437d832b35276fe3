using System.Globalization;

namespace TalleRex.Providers.Base.Common;

/// <summary>
/// An item (site, mailbox, organization, folder...) that a provider keeps for a hosting package.
/// </summary>
public class ServiceProviderItem
{
    public int Id { get; set; }
    public int TypeId { get; set; }
    public int PackageId { get; set; }
    public int ServiceId { get; set; }
    public string Name { get; set; }
    public string GroupName { get; set; }
    public DateTime CreatedDate { get; set; }

    /// <summary>Values the provider keeps for the item by name (e.g. a site's "WmSvcAvailable"), as invariant text.</summary>
    public Dictionary<string, string> Properties { get; set; } = new();

    /// <summary>The named value converted to T; the default of T when the item holds no such value.</summary>
    public T GetValue<T>(string propertyName) =>
        Properties != null && Properties.TryGetValue(propertyName, out var value) && value != null
            ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
            : default;
}
