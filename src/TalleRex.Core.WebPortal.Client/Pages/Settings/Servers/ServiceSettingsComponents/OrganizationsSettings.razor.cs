/*
 * Loads and saves the organization settings of one service, including a list of PAM shadow groups
 * kept in memory and edited through a modal dialog. On initialization the base settings load, the
 * username format is read from the model, and the shadow groups are fetched from the service
 * controller. The add, edit and delete handlers change only the local list and reload the table.
 * GetSettingsDictionary sends the list to the server and copies the chosen username format into
 * the model before the base class builds the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    [ServiceSettingsComponent("Organizations")]
    public partial class OrganizationsSettings : BaseServiceSettingsComponent<OrganizationsSettingsUi>
    {
        /// <summary>
        /// The entry the dialog edits: a detached copy when editing, or a new entry with a
        /// temporary negative Id when adding.
        /// </summary>
        private ServicePamShadowGroupEntryUi _shadowGroupModel;
        /// <summary>
        /// Local working list that stays null until initialization loads it; the table, the dialog
        /// and saving all read it.
        /// </summary>
        private List<ServicePamShadowGroupEntryUi> _shadowGroups;
        private ModalDialog _shadowGroupDialogRef;
        protected EditForm RootOuForm;
        private ISimpleTable _table;
        private UsernameFormat? _userNameFormat;

        private EditForm _modalForm;
        private bool _showDisplayNameAlreadyExist;
        private string _shadowGroupDialogTitle;

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                await base.OnInitializedAsync();
                // A stored value of 0 counts as unset and becomes WithoutDomain; any other value
                // is cast as it is.
                _userNameFormat = (UsernameFormat)(Model.UserNameFormat == 0
                    ? (int)UsernameFormat.WithoutDomain
                    : Model.UserNameFormat);
                // get shadow groups
                _shadowGroups = await ServiceController.GetServicePamShadowGroups(ServiceId);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JsRuntime, e);
            }
        }

        public override async Task<Dictionary<string, string>> GetSettingsDictionary()
        {
            // update shadow groups
            try
            {
                // If saving the shadow groups fails, the error is only toasted, and the rest of
                // the settings are still returned.
                await ServiceController
                    .UpdateServicePamShadowGroups(ServiceId, _shadowGroups);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JsRuntime, e);
            }
            // update username format
            if (_userNameFormat.HasValue)
            {
                // A null format leaves the model's existing value unchanged.
                Model.UserNameFormat = (int)_userNameFormat.Value;
            }
            return await base.GetSettingsDictionary();
        }

        private async Task NavigateToCheckSecurity()
        {
            // Navigation happens only when the root OU form exists and passes validation.
            if (RootOuForm != null && await RootOuForm.Validate())
            {
                var queryParams = new QueryParams { { QueryParam.Id, ServerId.ToString(CultureInfo.InvariantCulture) }, { QueryParam.ServiceId, ServiceId.ToString(CultureInfo.InvariantCulture) } };

                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Servers_EditService_CheckSecurity, queryParams: queryParams));
            }
        }

        private async Task AddShadowGroupButtonHandler()
        {
            _shadowGroupModel = new ServicePamShadowGroupEntryUi
            {
                Id = GetNewShadowGroupId()
            };
            await OpenShadowGroupDialog(true);
        }

        private async Task OpenShadowGroupDialog(bool isNew)
        {
            // When the dialog is not rendered yet, nothing opens, but the caller's model stays
            // assigned.
            if (_shadowGroupDialogRef == null)
            {
                return;
            }

            _shadowGroupDialogTitle =
                LocalizationHelper.Localize<OrganizationsSettings>(this,
                    isNew ? "AddShadowGroupTitle" : "EditShadowGroupTitle");
            await _shadowGroupDialogRef.OpenDialog();
        }

        /// <summary>
        /// Gives unsaved entries Ids that do not collide: -1 when the list is empty or every Id is
        /// non-negative, otherwise one below the smallest. For example, Ids 5, -1 and -3 give -4.
        /// </summary>
        private int GetNewShadowGroupId()
        {
            if (_shadowGroups == null || _shadowGroups.Count == 0)
            {
                return -1;
            }

            var min = _shadowGroups.Min(x => x.Id);

            return min >= 0
                ? -1
                : (min - 1);
        }

        private async Task ShadowGroupDialogOkButtonHandler()
        {
            if (_shadowGroupDialogRef == null || _modalForm == null || !await _modalForm.Validate())
            {
                return;
            }

            // check display name
            _showDisplayNameAlreadyExist = _shadowGroups.Exists(x =>
                string.Equals(x.DisplayName, _shadowGroupModel.DisplayName, StringComparison.InvariantCulture) &&
                x.Id != _shadowGroupModel.Id);
            // Display names are compared case-sensitively, and the entry's own Id is excluded, so
            // keeping the current name is allowed. When a duplicate is found, the flag stays set
            // and the dialog remains open.
            if (_showDisplayNameAlreadyExist)
            {
                return;
            }

            // An entry with a matching Id replaces the old one at the same position; otherwise the
            // entry is appended.
            if (_shadowGroups.Exists(x => x.Id == _shadowGroupModel.Id))
            {
                var index = _shadowGroups.FindIndex(x => x.Id == _shadowGroupModel.Id);
                _shadowGroups[index] = _shadowGroupModel;
            }
            else
            {
                _shadowGroups.Add(_shadowGroupModel);
            }

            // The dialog closes only after the list is updated, so the reload shows the change.
            await _shadowGroupDialogRef.Close();
            await _table.Reload(false);
        }

        private Task<ServicePamShadowGroupEntryUi[]> GetShadowGroups()
        {
            // Returns a snapshot array of the list as it is when the table reloads.
            return Task.FromResult(_shadowGroups.ToArray());
        }

        private async Task EditShadowGroupButtonHandler(ServicePamShadowGroupEntryUi model)
        {
            // A copy of the table row is edited, so changes reach the list only when OK is
            // confirmed.
            _shadowGroupModel = JsonSerializer.Deserialize<ServicePamShadowGroupEntryUi>(JsonSerializer.Serialize(model));
            await OpenShadowGroupDialog(false);
        }

        private async Task DeleteShadowGroupButtonHandler(ServicePamShadowGroupEntryUi model)
        {
            // Removes the first list entry equal to the row object the table passed in.
            _shadowGroups.Remove(model);
            await _table.Reload(false);
        }
    }
}
