/*
 * Name fragments that GetAppVersion looks for with a case-sensitive substring match against
 * installed application names.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;

public class AppNameConsts
{
    public const string TsPrintNameAppName = "TSPrint";

    public const string TsScanNameAppName = "TSScan";

    public const string AzureMonitorAppName = "Azure Monitor Agent";

    public const string O365AppName = "Microsoft Office 365";

    public const string O365AppNameNew = "Microsoft 365 Apps";

    /// <summary>
    /// Also a substring of O365AppName, which is why GetOldOfficeCaption excludes names containing
    /// "365".
    /// </summary>
    public const string OldOfficeAppName = "Microsoft Office";

    public const string ChromeAppName = "Chrome";

    public const string TeamsAppName = "Teams";

    public const string AdobeAcrobatAppName = "Adobe Acrobat";

    public const string PurviewInformationProtection = "Purview Information Protection";
}
