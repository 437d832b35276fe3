/*
 * Keeps an email address as separate account and domain parts; Email joins them in lowercase and
 * splits an assigned value at '@'.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;

public class OrgEmailAddress
{
    #region [- Properties -]

    [Required]
    public string AccountName { get; set; }

    public string DomainName { get; set; }

    public string Email
    {
        get => (AccountName + "@" + DomainName).ToLower();
        set
        {
            // For "a@b@c", AccountName becomes "a" and DomainName "c"; a value without '@' sets
            // both to the whole string.
            var splits = value.Split('@');
            AccountName = splits.First();
            DomainName = splits.Last();
        }
    }

    #endregion
}
