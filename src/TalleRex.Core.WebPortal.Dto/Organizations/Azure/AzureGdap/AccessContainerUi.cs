/*
 * Names an access container by id, name and type, all optional strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

public class AccessContainerUi
{
    public string? AccessContainerId { get; set; }
    public string? AccessContainerName { get; set; }
    public string? AccessContainerType { get; set; }
}
