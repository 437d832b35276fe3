namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A change of a tenant's Entra ID directory properties (user settings). It is sent without its
/// null members, so only the values that are set change.
/// </summary>
public class DirectoriesPropertiesUpdateModel
{
    public bool? UsersCanRegisterApps { get; set; }
    public bool? RestrictNonAdminUsers { get; set; }
    public bool? UsersCanAllowAppsToAccessData { get; set; }
    public bool? UsersCanAddGalleryApps { get; set; }
}
