namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames;

/// <summary>
/// The actions of a row of the organization's domain names list (its actions drop-down), in the order it lists them.
/// </summary>
public enum DomainRowAction
{
    DnsRecords,
    O365Settings,
    ApplyDomainChanges,
    SetDefault,
    ViewUsage,
    Delete
}
