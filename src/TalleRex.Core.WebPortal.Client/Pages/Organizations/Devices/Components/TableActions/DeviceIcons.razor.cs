/*
 * Builds the row of status icons for one device, each with a popover title or a list of popover
 * messages. The list is computed once, when the component initializes, from the Device parameter,
 * and is stored in _icons. Each check adds at most one icon, and the order of the checks sets the
 * display order: location, connection type, directory and sync flags, the connect-result flag,
 * installed applications, unsigned drivers, compliance, the asset link and migration status. An
 * application counts as installed when a version string is found for its name among the device's
 * applications.
 */
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions
{
    public partial class DeviceIcons : ComponentBase
    {
        /// <summary>
        /// Holds the result of GetIcons. It is null when Device was null at initialization, and
        /// otherwise a list that may be empty.
        /// </summary>
        private List<IconWithPopoverModel> _icons;

        [Inject]
        public IStringLocalizer<OfficeVersions> OfficeVersionsLocalizer { get; set; }

        [Parameter]
        public DeviceRow Device { get; set; }
        
        [Parameter]
        public int UserId { get; set; }
        
        protected override async Task OnInitializedAsync()
        {
            // This is the only place in this file that fills _icons, so a Device value that
            // changes after initialization does not rebuild the icons here.
            _icons = GetIcons(); 
            await base.OnInitializedAsync();
        }

        private List<IconWithPopoverModel> GetIcons()
        {
            // Returns null rather than an empty list when there is no device.
            if (Device is null)
                return null;

            var list = new List<IconWithPopoverModel>();

            // Both an id and a non-empty name are required, so a location id with an empty name
            // adds no icon.
            if (Device.OrganizationLocationId.HasValue && !string.IsNullOrEmpty(Device.OrganizationLocationName))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-location", Device.OrganizationLocationName, ColorStyle.Default));

            if (Device.ConnectionType is not null)
            {
                // A connection type other than the three handled cases falls through the switch
                // and adds no icon.
                switch (Device.ConnectionType)
                {
                    case NetworkAdapterConnectionTypeEnumUi.Wired:
                        list.Add(IconWithPopoverHelper.GetIconWithTitle("fas fa-ethernet", LocalizationHelper.Localize<DeviceIcons>(this, "ConnectionTypeWired"), ColorStyle.Default));
                        break;
                    case NetworkAdapterConnectionTypeEnumUi.Wifi:
                        list.Add(IconWithPopoverHelper.GetIconWithTitle("fas fa-wifi", LocalizationHelper.Localize<DeviceIcons>(this, "ConnectionTypeWifi"), ColorStyle.Default));
                        break;
                    case NetworkAdapterConnectionTypeEnumUi.Virtual:
                        list.Add(IconWithPopoverHelper.GetIconWithTitle("fas fa-cubes", LocalizationHelper.Localize<DeviceIcons>(this, "ConnectionTypeVirtual"), ColorStyle.Default));
                        break;

                }
            }

            // Comparing with true makes both false and null skip this icon.
            if (Device.AzureAdJoined == true)
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-azure-active-directory", LocalizationHelper.Localize<DeviceIcons>(this, "Azure AD Joined"), ColorStyle.Default));

            if (Device.AdSyncEnabled)
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-active-directory-sync", LocalizationHelper.Localize<DeviceIcons>(this, "AdSync"), ColorStyle.Default));

            if (Device.VeeamEnabled)
            {
                // This is a three-state check. True gives a success icon. False gives a danger
                // icon whose title is "Error", followed by ": message" when a message exists, for
                // example "Error: timeout". Null gives a warning icon with the NoInfo text. The
                // error title is built inline and is not localized.
                if (Device.VeeamLastConnectResult is not null)
                {
                    if (Device.VeeamLastConnectResult.Value)
                        list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-veeam", LocalizationHelper.Localize<DeviceIcons>(this, "VeeamConnected"), ColorStyle.Success));
                    else
                        list.Add(IconWithPopoverHelper.GetIconWithTitle(
                            "brilalin-veeam", $"Error{(Device.VeeamLastConnectMessage is null ? string.Empty : $": {Device.VeeamLastConnectMessage}")}", ColorStyle.Danger));
                }
                else
                    list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-veeam", LocalizationHelper.Localize<DeviceIcons>(this, "NoInfo"), ColorStyle.Warning));
            }

            // Only the presence of a non-empty version string is tested; the version itself is
            // never shown.
            if (!string.IsNullOrEmpty(GetAppVersion("TSScan")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-ts-scan", LocalizationHelper.Localize<DeviceIcons>(this, "TsScan"), ColorStyle.Default));

            if (!string.IsNullOrEmpty(GetAppVersion("TSPrint")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-print", LocalizationHelper.Localize<DeviceIcons>(this, "TsPrint"), ColorStyle.Default));

            if (!string.IsNullOrEmpty(GetAppVersion("Azure Monitor Agent")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-monitor-running-apps", LocalizationHelper.Localize<DeviceIcons>(this, "AzureMonitor"), ColorStyle.Default));

            // Either application name produces the same icon with the Office365 caption. The
            // older-version lookup runs only when neither name is found, so this block adds at
            // most one icon of this kind.
            if (!string.IsNullOrEmpty(GetAppVersion("Microsoft Office 365")) || !string.IsNullOrEmpty(GetAppVersion("Microsoft 365 Apps")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-office365", LocalizationHelper.Localize<OfficeVersions>(OfficeVersions.Office365), ColorStyle.Default));
            else
            {
                var office = AppHelper.GetOldOfficeCaption(Device.Applications);
                if (!string.IsNullOrEmpty(office))
                    list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-office365", OfficeVersionsLocalizer[office], ColorStyle.Default));
            }

            if (!string.IsNullOrEmpty(GetAppVersion("Adobe Acrobat")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-adobe-acrobat-reader", LocalizationHelper.Localize<DeviceIcons>(this, "AdobeAcrobat"), ColorStyle.Default));

            if (!string.IsNullOrEmpty(GetAppVersion("Chrome")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-world", LocalizationHelper.Localize<DeviceIcons>(this, "GoogleChrome"), ColorStyle.Default));

            if (!string.IsNullOrEmpty(GetAppVersion("Teams")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-microsoft-teams", LocalizationHelper.Localize<DeviceIcons>(this, "MicrosoftTeams"), ColorStyle.Default));

            if (!string.IsNullOrEmpty(GetAppVersion("Purview Information Protection")))
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-azure-information-protection", LocalizationHelper.Localize<DeviceIcons>(this, "PurviewInformationProtection"), ColorStyle.Default));

            // Only a non-empty array adds the icon. Each driver entry becomes one popover message,
            // created by GetPopoverMessageModel with true as its second argument.
            if (Device.UnsignedDrivers is { Length: > 0 })
                list.Add(IconWithPopoverHelper.GetIconWithMessages("brilalin-danger", Device?.UnsignedDrivers?.Select(x => IconWithPopoverHelper.GetPopoverMessageModel(x, true)).ToArray() ?? [], LocalizationHelper.Localize<DeviceIcons>(this, "UnsignedDrivers"), ColorStyle.Danger));

            // Any status other than NotSet adds the icon. Compliant keeps the default colour and
            // inserts the Compliant text into the IntuneJoined format string. Every other set
            // value uses danger and inserts NotCompliant.
            if (Device is not null && Device.IntuneCompliantStatus != IntuneCompliantStatusUi.NotSet)
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-device", string.Format(LocalizationHelper.Localize<DeviceIcons>(this, "IntuneJoined"), Device.IntuneCompliantStatus == IntuneCompliantStatusUi.Compliant ? LocalizationHelper.Localize<DeviceIcons>(this, "Compliant") : LocalizationHelper.Localize<DeviceIcons>(this, "NotCompliant")), Device.IntuneCompliantStatus == IntuneCompliantStatusUi.Compliant ? ColorStyle.Default : ColorStyle.Danger));

            if (Device.AssetId is not null)
            {
                var assetIcon = IconWithPopoverHelper.GetIconWithTitle("brilalin-asset", $"{LocalizationHelper.Localize<DeviceIcons>(this, "Asset")}: {Device.AssetName}", ColorStyle.Default);
                // The link targets the asset edit page and carries the asset id as the Id query
                // parameter; for example, AssetId 42 gives Id=42.
                assetIcon.Href = UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditGeneral, UserId, null, null, new QueryParams { { QueryParam.Id, $"{Device.AssetId}" } });
                list.Add(assetIcon);
            }

            if (Device.AzureAdMigrationStatus != AzureAdMigrationStatusUi.NotSet)
            {
                // The description is appended in parentheses only when it is non-empty; for
                // example, "pending" becomes " (pending)" after the localized status text.
                var desc = string.IsNullOrEmpty(Device.AzureAdMigrationStatusDescription) ? "" : $" ({Device.AzureAdMigrationStatusDescription})";
                list.Add(IconWithPopoverHelper.GetIconWithTitle("brilalin-arrow-progress", $"{LocalizationHelper.LocalizeFormat<DeviceIcons>(this, "AzureAdMigrationStatusFormat", LocalizationHelper.Localize(Device.AzureAdMigrationStatus))}{desc}", ColorStyle.Default));
            }


            return list;
        }

        /// <summary>
        /// Passes Device?.Applications, so a missing device hands null to AppHelper. Every call in
        /// this file leaves notContains as null.
        /// </summary>
        private string GetAppVersion(string appName, string notContains = null) => AppHelper.GetAppVersion(Device?.Applications, appName, notContains);
    }
}
