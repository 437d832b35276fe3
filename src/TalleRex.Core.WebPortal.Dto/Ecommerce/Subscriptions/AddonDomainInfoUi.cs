/*
 * Domain details for an addon: name, auth code, transfer and private flags, and a string id and
 * status.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class AddonDomainInfoUi
{
    public string Name { get; set; }
    public string AuthCode { get; set; }
    public bool IsTransfer { get; set; }
    public bool IsPrivate { get; set; }
    public string Id { get; set; }
    public string Status { get; set; }
}
