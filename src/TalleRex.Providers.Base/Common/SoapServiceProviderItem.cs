using System.Globalization;
using System.Reflection;

namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A service item as it travels to a server: the name of its concrete type ("Type, Assembly") and
/// its public properties as "Name=Value" strings, so that any ServiceProviderItem subclass can be sent.
/// </summary>
public class SoapServiceProviderItem
{
    public string TypeName { get; set; }
    public string[] Properties { get; set; }

    /// <summary>
    /// Creates the item of type TypeName and sets each named, writable property from its value
    /// (invariant culture; enums by name). Unknown names are skipped.
    /// </summary>
    public static ServiceProviderItem Unwrap(SoapServiceProviderItem soapItem)
    {
        Type type = Type.GetType(soapItem.TypeName, true);
        var item = (ServiceProviderItem)Activator.CreateInstance(type);

        foreach (string pair in soapItem.Properties ?? [])
        {
            int eq = pair.IndexOf('=');
            if (eq < 0)
                continue;

            PropertyInfo property = type.GetProperty(pair[..eq], BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanWrite)
                continue;

            string value = pair[(eq + 1)..];
            Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object converted = value.Length == 0 && target != typeof(string) ? null
                : target.IsEnum ? Enum.Parse(target, value)
                : Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            property.SetValue(item, converted);
        }

        return item;
    }
}
