using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail;

public static class MailHelper
{
    /// <summary>
    /// A name counts as internationalized when its IDNA ASCII form differs from the input, ignoring case.
    /// </summary>
    public static bool IsIdnDomain(string domainName)
    {
        if (string.IsNullOrEmpty(domainName))
        {
            return false;
        }

        try
        {
            IdnMapping mapping = new();
            return !string.Equals(mapping.GetAscii(domainName), domainName, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            // Names IdnMapping rejects count as not internationalized.
            return false;
        }
    }

    public static string GetDomainName(this string email)
    {
        if (!string.IsNullOrEmpty(email))
        {
            // With no "@", IndexOf gives -1, so the whole string is returned.
            return email.Substring(email.IndexOf("@", StringComparison.Ordinal) + 1);
        }

        return string.Empty;
    }
}
