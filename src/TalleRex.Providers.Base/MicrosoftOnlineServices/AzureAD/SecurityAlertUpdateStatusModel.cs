namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A status change for one security alert, with the comments to add and the vendor the alert
/// came from.
/// </summary>
public class SecurityAlertUpdateStatusModel
{
    public string Id { get; set; }
    public SecurityAlertStatus Status { get; set; }
    public string[] Comments { get; set; }
    public SecurityAlertVendorInformation VendorInformation { get; set; }
}
