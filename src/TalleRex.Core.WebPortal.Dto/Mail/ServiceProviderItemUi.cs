/*
 * Base for mail items with ids and a principal name created for each instance.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Mail;

public class ServiceProviderItemUi
{
    public int Id { get; set; }
    public int PackageId { get; set; }
    public PrincipalName PrincipalName { get; set; } = new();
}
