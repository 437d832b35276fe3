/*
 * Azure resource group name and its location name.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

public class AzureResourceGroupUi
{
    public string? LocationName { get; set; }

    public string? Name { get; set; }
}
