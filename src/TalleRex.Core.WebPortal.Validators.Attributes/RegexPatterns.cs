using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

/// <summary>
/// Patterns the validators share. The e-mail, URL, local-part and folder-name patterns are the ones
/// the portal's forms spell out inline elsewhere; the domain patterns follow ValidateDomainAttribute.
/// </summary>
public static partial class RegexPatterns
{
    /// <summary>
    /// One label of a domain name: 1 to 63 letters, digits or hyphens, no hyphen at either end.
    /// </summary>
    [GeneratedRegex(@"^(?!-)[a-zA-Z0-9-]{1,63}(?<!-)$", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex DomainNameRegex();

    /// <summary>
    /// A fully qualified domain name, as ValidateDomainAttribute checks it: 4 to 253 characters,
    /// dotted labels, the last one 2 to 63 letters.
    /// </summary>
    [GeneratedRegex(@"(?=^.{4,253}$)(^((?!-)[a-zA-Z0-9-]{1,63}(?<!-)\.)+[a-zA-Z]{2,63}$)", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex FullQualifiedDomainNameRegex();

    /// <summary>
    /// A dotted IPv4 address, each part 0 to 255.
    /// </summary>
    [GeneratedRegex(@"^((25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])\.){3}(25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])$", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex IpAddressRegex();

    [GeneratedRegex(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex EmailRegex();

    /// <summary>
    /// The part of a mail address before the @.
    /// </summary>
    [GeneratedRegex(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+$", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex MailLocalPartRegex();

    /// <summary>
    /// An http or https URL.
    /// </summary>
    [GeneratedRegex(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex UrlRegex();

    /// <summary>
    /// A folder name of letters, digits, hyphens, underscores, dots and spaces.
    /// </summary>
    [GeneratedRegex(@"^[a-zA-Z0-9-_. ]+$", RegexOptions.CultureInvariant, 1000)]
    public static partial Regex CorrectFolderNameRegex();
}
