using System.DirectoryServices;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// LDAP path and property helpers shared by the hosted-solution providers.
/// </summary>
public static class ActiveDirectoryUtils
{
    /// <summary>
    /// Prefixes a distinguished name with LDAP:// and the domain controller (when one is given);
    /// a path that already has the prefix is returned as is.
    /// </summary>
    public static string AddADPrefix(string path, string domainController)
    {
        if (path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
            return path;

        return string.IsNullOrEmpty(domainController)
            ? "LDAP://" + path
            : "LDAP://" + domainController + "/" + path;
    }

    /// <summary>The first value of the property as a string; null when the property has no value.</summary>
    public static string GetADObjectStringProperty(DirectoryEntry entry, string name)
    {
        var values = entry.Properties[name];
        return values.Count == 0 ? null : values[0]?.ToString();
    }

    /// <summary>Sets a single-valued property; a null or empty value clears it. The caller commits the entry.</summary>
    public static void SetADObjectPropertyValue(DirectoryEntry entry, string name, object value)
    {
        var values = entry.Properties[name];
        if (value == null || value is string s && s.Length == 0)
        {
            if (values.Count > 0)
                values.Clear();
            return;
        }

        values.Value = value;
    }

    /// <summary>The name of the public folder mailbox of an organization, e.g. "acme" gives "acme_PublicFolders".</summary>
    public static string GetPublicFolderMailboxName(string organizationId)
    {
        return organizationId + "_PublicFolders";
    }
}
