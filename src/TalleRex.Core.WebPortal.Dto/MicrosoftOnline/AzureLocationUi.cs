/*
 * Azure location with its name and display name.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

public class AzureLocationUi
{
    public string? Location { get; set; }

    public string? Displayname { get; set; }
}
