/*
 * Input for a new mail connector: an identity, a required name, lists of sender domains and IP
 * addresses, and three switches that default to true.
 */
using System.Collections.ObjectModel;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;

public class NewMailConnectorUI
{
    public string Identity { get; set; } = null!;

    [LocRequired]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Get-only collections created at construction, so they are never null and are filled by
    /// adding items.
    /// </summary>
    public Collection<string> SenderDomainsList { get; } = new();

    public Collection<string> SenderIPAddressesList { get; } = new();

    public bool Enabled { get; set; } = true;

    public bool RequireTls { get; set; } = true;

    public bool RestrictDomainsToIPAddresses { get; set; } = true;
}
