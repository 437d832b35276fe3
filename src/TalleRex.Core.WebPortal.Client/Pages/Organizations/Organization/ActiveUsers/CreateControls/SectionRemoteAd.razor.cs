/*
 * Lets an organization user be linked to remote AD accounts and optionally created in remote AD.
 * On initialization it loads AD-sync-enabled devices, remote AD devices and those devices' remote
 * AD users, then preselects either the account's existing mappings or a default remote user.
 * ApplyRemoteAd reads the first selected remote user's stored JSON and pushes it as an
 * OrganizationUserUi to the cascaded Page and OrgUserDetail. The owner calls PopulateModel to copy
 * the selection into Model.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionRemoteAd : ComponentBase
{
    private IEnumerable<DeviceInfoUi> _adSyncDevices = new List<DeviceInfoUi>();
    
    private bool _createInRemoteAd;
    
    private IEnumerable<DeviceInfoUi> _remoteAdDevices = new List<DeviceInfoUi>();
    
    private IEnumerable<RemoteAdUserUi> _remoteAdUsers = new List<RemoteAdUserUi>();
    
    /// <summary>
    /// Order matters: ApplyRemoteAd uses only the first id.
    /// </summary>
    private int[] _selectedRemoteAdUsers = [];

    [Inject] protected IRemoteAdController Controller { get; set; }
    
    [Inject] protected IJSRuntime Js { get; set; }

    [Parameter]
    public UserRemoteAdModel Model { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int AccountId { get; set; }
    
    [Parameter]
    public int DefaultRemoteAdUserId { get; set; }

    
    [CascadingParameter(Name = "Page")]
    protected object Page { get; set; }

    [CascadingParameter(Name = "OrgUserDetail")]
    protected OrgUserDetail OrgUserDetail { get; set; }

    /// <summary>
    /// Rebuilt on every read, so it always reflects the latest _adSyncDevices.
    /// </summary>
    private DropdownSelectorItem<int?>[] AdSyncDevices => _adSyncDevices
        .Select(x => new DropdownSelectorItem<int?>(x.Id, x.Name))
        .ToArray();

    /// <summary>
    /// One group per remote AD device, holding the users whose DeviceId matches it. A user whose
    /// DeviceId matches no loaded device appears in no group. A blank DisplayName falls back to
    /// UserPrincipalName as the label.
    /// </summary>
    private DropdownSelectorGroup<int>[] RemoteAdUsers =>
        _remoteAdDevices
            .Select(x => new DropdownSelectorGroup<int>
            {
                Text = x.Name,
                Items = _remoteAdUsers
                    .Where(y => y.DeviceId == x.Id)
                    .Select(y => new DropdownSelectorItem<int>(y.Id, !string.IsNullOrWhiteSpace(y.DisplayName)
                        ? y.DisplayName
                        : y.UserPrincipalName)).ToArray()
            })
            .ToArray();

    protected override async Task OnInitializedAsync()
    {
        _adSyncDevices = await Controller.GetAdSyncEnabledDevices(OrgItemId);
        _remoteAdDevices = await Controller.GetRemoteAdDevices(OrgItemId);
        // Users are requested only for the remote AD device ids, so this must run after
        // _remoteAdDevices is loaded.
        var data =
            await Controller.GetRemoteAdUsers(_remoteAdDevices.Select(x => x.Id).ToArray());
        _remoteAdUsers = data;

        if (Model.RemoteAdSectionVisible)
        {
            // An existing account loads its current mappings without applying them. A new user
            // with a default remote user gets that user selected and applied to prefill the form.
            if (OrgItemId > 0 && AccountId > 0)
            {
                var remoteAdUsers = await Controller.GetOrgUserRemoteUsers(OrgItemId, AccountId);
                _selectedRemoteAdUsers = remoteAdUsers.Select(x => x.Id).ToArray();
            }
            else if (DefaultRemoteAdUserId > 0)
            {
                _selectedRemoteAdUsers = [DefaultRemoteAdUserId];
                await ApplyRemoteAd();
            }
        }
        
        await base.OnInitializedAsync();
    }
    
    public void PopulateModel()
    {
        // Keeps only selected ids found among the loaded users, pairing each with its DeviceId for
        // creation.
        Model.NewRemoteAdMappedUsers = _remoteAdUsers
            .Where(x => _selectedRemoteAdUsers.Contains(x.Id))
            .Select(x => new UserRemoteAdUserCreationModel
            {
                Id = x.Id,
                DeviceId = x.DeviceId
            })
            .ToList();
    }
    
    
    private async Task ApplyRemoteAd()
    {
        // The spinner is disposed when the method exits, including the early returns after
        // warnings.
        await using var spinner = await JsHelper.ShowSpinner(Js);
        {
            // With no selection, this empty model is what the listeners receive.
            var updateModel = new OrganizationUserUi();

            if (_selectedRemoteAdUsers.Any())
            {
                var selectedAccountId = _selectedRemoteAdUsers.First();
                // First throws if the selected id is not among the loaded users.
                var selectedAccount = _remoteAdUsers.First(x => x.Id == selectedAccountId);
                var deviceId = selectedAccount.DeviceId;
                var remote = await Controller.GetRemoteAdUser(deviceId, selectedAccount.Id);
                if (remote == null)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "Warning.DEVICES_REMOTE_AD_APPLYING_FIND"));
                    return;
                }

                // Info holds the remote user as JSON. A blank value becomes null and triggers the
                // warning below.
                updateModel = string.IsNullOrWhiteSpace(remote.Info)
                    ? null
                    : JsonConvert.DeserializeObject<OrganizationUserUi>(remote.Info);

                if (updateModel == null)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "Warning.DEVICES_REMOTE_AD_APPLYING"));
                    return;
                }

                if (!string.IsNullOrWhiteSpace(updateModel.Manager?.UserPrincipalName))
                {
                    var managerRemote = await Controller.GetMappedManager(deviceId,
                        updateModel.Manager.UserPrincipalName);
                    if (managerRemote != null)
                    {
                        // Only when a mapping exists is the manager's AccountId replaced by the
                        // mapped local account. Otherwise the deserialized value stays.
                        updateModel.Manager.AccountId = managerRemote.MappedAccountId;
                    }
                }
            }

            if (Page is not null)
            {
                // Page is typed as object, so this call is bound at runtime against whatever
                // object is cascaded as "Page".
                await ((dynamic)Page).NotifyOrganizationUserChanged(updateModel, true);
            }

            if (OrgUserDetail is not null)
            {
                await OrgUserDetail.NotifyOrganizationUserChanged(updateModel, true);
            }
            
        }
    }
    
    private Task OnSelectedRemoteAdUsersChanged(IReadOnlyList<int> values)
    {
        // Only replaces the selection. Nothing is applied until ApplyRemoteAd runs.
        _selectedRemoteAdUsers = values.ToArray();
        return Task.CompletedTask;
    }
    
    private async Task CreateRemoteAdTypeChanged(bool arg)
    {
        // Uses the first AD-sync device as the creation target. The target is null when the option
        // is off or no such device exists.
        Model.CreateInRemoteAdDeviceId = _createInRemoteAd
            ? _adSyncDevices.FirstOrDefault()?.Id
            : null;

        if (OrgUserDetail != null)
        {
            await OrgUserDetail.NotifyCreateInRemoteAdChanged(_createInRemoteAd);
        }
    }
}
