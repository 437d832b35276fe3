/*
 * Declares an empty class whose only member is a public parameterless constructor.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;

public class ResourceGroupNames
{
    public ResourceGroupNames()
    {
    }
}
