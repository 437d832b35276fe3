/*
 * Loads one Windows agent settings record for editing, works out whether the Intune tabs should be
 * shown, and saves the record back. Initialization starts three controller requests at once and
 * awaits them together. Saving first lets the Intune compliance and Intune apps tab components
 * finish their own work, then sends the settings. After that it returns to the list, moves a new
 * record to its edit URL, or stays on the page. A spinner and the _isUpdating flag cover the save,
 * and any exception becomes an error toast.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components
{
    public partial class EditSettings : ComponentBase
    {
        private bool _isLoading;

        [Inject] public IJSRuntime Js { get; set; } = null!;
        [Inject] public IDevicesController DevicesController { get; set; } = null!;
        [Inject] public IOrganizationSharedController OrgSharedController { get; set; } = null!;
        [Inject] public IconsService IconsService { get; set; } = null!;
        [Inject] public NavigationManager NavigationManager { get; set; } = null!;

        private WinAgentSettingsUi? _settings;
        private bool _isUpdating;

        private SubmitButtonsPanel? _buttonsPanel;

        [Parameter] public int Id { get; set; }

        [Parameter] public int PackageId { get; set; }

        [Parameter] public int? OrgItemId { get; set; }
        [Parameter] public int CopyFromId { get; set; }

        private Tabs _selectedTab = Tabs.DeviceProfile;
        private bool _intuneTabsVisible = true;
        /// <summary>
        /// These stay null unless assigned; SaveSubmit skips whichever is null.
        /// </summary>
        private SettingsTabs.IntuneCompliance? _intuneCompliance;
        private DeviceSettingIntuneApps? _intuneApps;

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            await base.OnInitializedAsync();

            // A missing OrgItemId is sent as 0 here, while SaveWinAgentSettings receives it as
            // null.
            var settingsTask = DevicesController.GetWinAgentSettings(Id, OrgItemId ?? 0, CopyFromId);
            // Without an organization, the offer counts as present and the O365 settings as null,
            // so the tabs stay visible.
            Task<bool> intuneOfferTask = OrgItemId != null
                ? DevicesController.OrgHasIntuneOffer(OrgItemId.Value)
                : Task.FromResult(true);
            Task<Dto.Organizations.Organization.OrganizationO365SettingsUi?> o365SettingsTask = OrgItemId != null
                ? OrgSharedController.GetOrganizationO365SettingsCashed(OrgItemId.Value)
                : Task.FromResult<Dto.Organizations.Organization.OrganizationO365SettingsUi?>(null);

            await Task.WhenAll(settingsTask, intuneOfferTask, o365SettingsTask);
            _settings = await settingsTask;
            var hasOffer = await intuneOfferTask;
            var o365Settings = await o365SettingsTask;
            // Only an explicit true for AppPermissionsReadOnly hides the tabs. For example,
            // hasOffer true and AppPermissionsReadOnly null gives null != true, so the tabs are
            // visible.
            _intuneTabsVisible = hasOffer && o365Settings?.AppPermissionsReadOnly != true;

            _isLoading = false;
        }

        private string GetTitle(string title)
        {
            // The title is a format string whose placeholder gets the record name. The localized
            // "NewSetting" text is used when the settings or their name are null.
            return string.Format(title, _settings?.Name ?? LocalizationHelper.Localize(this, "NewSetting"));
        }

        private async Task SaveSubmit()
        {
            try
            {
                _isUpdating = true;
                // The spinner is disposed when the try block exits, before the finally block
                // clears _isUpdating.
                await using var spinner = await JsHelper.ShowSpinner(Js);

                if (_settings != null)
                {
                    if (_intuneCompliance != null)
                    {
                        // Both tab calls run before the settings are sent. An exception in either
                        // skips the save and goes to the catch block.
                        await _intuneCompliance.PopulateInfo();
                    }

                    if (_intuneApps != null)
                    {
                        await _intuneApps.SaveApps();
                    }

                    // isNew is taken before the save, while Id still shows whether the record
                    // existed.
                    var isNew = Id == 0;
                    var id = await DevicesController.SaveWinAgentSettings(Id, OrgItemId, CopyFromId, _settings, PackageId);

                    // The panel reference is assumed to be set once the page has rendered.
                    if (_buttonsPanel!.IsSaveAndExitSubmit)
                    {
                        GoBack();
                    }
                    else
                    {
                        // Only a newly created record that stays open moves to its edit URL, built
                        // with the id the save returned. The success toast runs after either
                        // navigation call.
                        if (isNew)
                        {
                            NavigationManagerHelper.RedirectTo(NavigationManager,
                                SettingList.BuildEditUrl(id, OrgItemId, PackageId, null));
                        }
                    }

                    await JsHelper.ToastSuccess(Js);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isUpdating = false;
            }
        }

        private void GoBack()
        {
            // With an organization, this goes back to that organization's device settings list
            // built with PackageId. Otherwise it goes to the global device settings list.
            var url = OrgItemId != null
                ? UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_DevicesSettings, OrgItemId, PackageId)
                : UrlInfo.BuildUrl(Consts.Control.Settings_DevicesSettings);
            NavigationManager.NavigateTo(url);
        }
    }
}
