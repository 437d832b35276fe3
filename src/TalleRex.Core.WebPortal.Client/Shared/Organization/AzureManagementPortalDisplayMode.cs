namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

/// <summary>
/// How AzureManagementPortal shows its link: as a bold text link or as a toolbar button.
/// </summary>
public enum AzureManagementPortalDisplayMode
{
    Link,
    Button
}
