using System.Linq;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class TypeHelper
{
    /// <summary>
    /// Searches only the executing assembly and one exact namespace; the namespace must match case,
    /// while the full name is compared ignoring case. Returns null when nothing matches.
    /// </summary>
    public static Type GetTypeIgnoringCase(string fullTypeName, string targetNamespace)
    {
        foreach (var type in Assembly.GetExecutingAssembly().GetTypes().Where(type => type.Namespace == targetNamespace).ToArray())
        {
            if (type.FullName?.Equals(fullTypeName, StringComparison.OrdinalIgnoreCase) == true)
            {
                return type;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets every public read-write property of target to its value on a new T, so holders of
    /// the same object see it blank.
    /// </summary>
    public static void ResetToDefaults<T>(T target) where T : new()
    {
        var blank = new T();
        foreach (var property in typeof(T).GetProperties())
        {
            if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(target, property.GetValue(blank));
            }
        }
    }
}
