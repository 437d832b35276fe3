using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Validators.Shared;

/// <summary>
/// Checks mail addresses typed into the mail forms against the shared e-mail pattern.
/// </summary>
public static class MailAddressFormat
{
    public static bool IsValid(string? address)
    {
        return !string.IsNullOrWhiteSpace(address) && RegexPatterns.EmailRegex().IsMatch(address.Trim());
    }

    /// <summary>
    /// The addresses of the list that are not valid, in their order; none for a null list.
    /// </summary>
    public static string[] Invalid(IEnumerable<string>? addresses)
    {
        return addresses?.Where(address => !IsValid(address)).ToArray() ?? [];
    }
}
