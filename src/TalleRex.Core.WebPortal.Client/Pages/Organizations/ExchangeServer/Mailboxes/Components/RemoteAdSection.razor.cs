/*
 * Loads the organization's AD-sync devices, its remote AD devices and their users when the
 * component initializes, and turns them into Select2 options, with users grouped under their
 * device. PopulateModel writes the selected remote users, with their device ids, into the shared
 * creation model. ApplyRemoteAd reads the first selected user's stored info, resolves its manager
 * to a mapped account and hands the result to the parent through OnOrganizationAdUserChanged.
 * CreateRemoteAdTypeChanged sets the model's target device from the create-in-remote-AD flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class RemoteAdSection : ComponentBase
{
    private bool _createInRemoteAd;
    private IEnumerable<DeviceInfoUi> _adSyncDevices = [];
    private IEnumerable<DeviceInfoUi> _remoteDevices = [];
    private IEnumerable<RemoteAdUserUi> _remoteUsers = [];
    private int[] _selectedRemoteUsers = [];

    [Parameter] [EditorRequired] public required OrgUserCreationModel Model { get; set; }

    [Parameter] [EditorRequired] public required int OrgItemId { get; set; }

    [Parameter] public EventCallback<OrganizationUserUi?> OnOrganizationAdUserChanged { get; set; }


    [Inject] protected IRemoteAdController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;

    private Select2Item[] GetAdSyncDevices()
    {
        // Ids are formatted with the invariant culture so option values read the same under any
        // browser culture.
        return _adSyncDevices.Select(x => new Select2Item
        {
            Value = x.Id.ToString(CultureInfo.InvariantCulture),
            Text = x.Name
        }).ToArray();
    }

    private Select2Group[] GetRemoteUsers()
    {
        // Every remote device yields a group even when it has no users, and users whose DeviceId
        // matches no loaded device appear in no group.
        return _remoteDevices.Select(x => new Select2Group
        {
            Text = x.Name,
            Items = _remoteUsers
                .Where(y => y.DeviceId == x.Id)
                .Select(y => new Select2Item
                {
                    Value = y.Id.ToString(CultureInfo.InvariantCulture),
                    Text = !string.IsNullOrWhiteSpace(y.DisplayName) ? y.DisplayName : y.UserPrincipalName
                })
                .ToArray()
        }).ToArray();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _adSyncDevices = await Controller.GetAdSyncEnabledDevices(OrgItemId);
            _remoteDevices = await Controller.GetRemoteAdDevices(OrgItemId);
            // Users are fetched after the devices because the request needs their ids, and one
            // call covers all devices.
            var remoteUsers =
                await Controller.GetRemoteAdUsers(_remoteDevices.Select(x => x.Id).ToArray());
            _remoteUsers = remoteUsers;
        }
        catch (Exception e)
        {
            // A failure partway leaves later lists empty, so if GetRemoteAdDevices throws, AD-sync
            // options still show but no remote users do.
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    public void PopulateModel()
    {
        if (Model == null) return;

        // Selected ids that match no loaded user are dropped, and each kept entry carries the
        // device it came from.
        Model.NewRemoteAdMappedUsers = _remoteUsers.Where(x => _selectedRemoteUsers.Contains(x.Id)).Select(x =>
            new UserRemoteAdUserCreationModel
            {
                Id = x.Id,
                DeviceId = x.DeviceId
            }).ToList();
    }

    private async Task ApplyRemoteAd()
    {
        // The spinner is disposed on every exit, including the early warning returns.
        await using var spinner = await JsHelper.ShowSpinner(Js);
        // With nothing selected, this empty user is what the parent receives.
        var orgUser = new OrganizationUserUi();

        if (_selectedRemoteUsers.Any())
        {
            // Only the first selected id is applied, even when several are selected.
            var selectedAccountId = _selectedRemoteUsers[0];
            // First throws if the selected id is not among the loaded users.
            var selectedUser = _remoteUsers.First(x => x.Id == selectedAccountId);
            var deviceId = selectedUser.DeviceId;
            var remoteAdUser = await Controller.GetRemoteAdUser(deviceId, selectedUser.Id);

            // Returning here skips the callback, so the parent's current user stays as it was.
            if (remoteAdUser == null)
            {
                await JsHelper.ToastWarning(Js,
                    LocalizationHelper.Localize<RemoteAdSection>(this, "Warning.RemoteADFind"));
                return;
            }

            // Blank Info is handled like a failed deserialization and gives the same warning.
            orgUser = string.IsNullOrWhiteSpace(remoteAdUser.Info)
                ? null
                : JsonConvert.DeserializeObject<OrganizationUserUi>(remoteAdUser.Info);

            if (orgUser == null)
            {
                await JsHelper.ToastWarning(Js,
                    LocalizationHelper.Localize<RemoteAdSection>(this, "Warning.RemoteADDeserialize"));
                return;
            }

            if (!string.IsNullOrWhiteSpace(orgUser.Manager?.UserPrincipalName))
            {
                var manager =
                    await Controller.GetMappedManager(deviceId, orgUser.Manager.UserPrincipalName);

                // When no mapping is found, the manager keeps its principal name and its AccountId
                // is left unchanged.
                if (manager != null) orgUser.Manager.AccountId = manager.MappedAccountId;
            }
        }

        await OnOrganizationAdUserChanged.InvokeAsync(orgUser);
    }

    private void CreateRemoteAdTypeChanged(bool obj)
    {
        // Reads the _createInRemoteAd field rather than the argument, and when it is true picks
        // the first AD-sync device, or null if none loaded.
        Model.CreateInRemoteAdDeviceId = !_createInRemoteAd
            ? null
            : _adSyncDevices.FirstOrDefault()?.Id;
    }
}
