/*
 * Add-or-edit mode and validation failure kinds for DNS record editing.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;

public enum UpdateType { Add, Edit }
enum ValidationError
{
    InvalidIp,
    InvalidCname,
    DomainNameDuplicate,
    BlankCnameName
}
