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
}
