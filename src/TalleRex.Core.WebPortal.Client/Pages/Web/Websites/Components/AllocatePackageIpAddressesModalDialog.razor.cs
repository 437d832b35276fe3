/*
 * Code-behind for a modal dialog that allocates IP addresses from a pool to a package, either from
 * a list the user picks or as a number of random addresses. OpenDialog resets the form model from
 * the parameters, opens the modal, then loads the unallocated addresses and the quota stats
 * together. A version counter goes up on every load and on every close, so a load or submit that
 * finishes after the dialog closed or reloaded drops its result. HandleSubmit checks the count
 * against MaxIps, asks for confirmation, calls the controller, then closes the dialog and raises
 * OnAllocated.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages.IpAddress;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Components;

public partial class AllocatePackageIpAddressesModalDialog
{
    [Inject]
    protected IPackageIpAddressesController Controller { get; set; } = default!;

    [Inject]
    protected IJSRuntime JS { get; set; } = default!;

    [Inject]
    private IconsService I { get; set; } = null!;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public IPAddressPoolUi Pool { get; set; }

    [Parameter]
    public string PoolTitle { get; set; } = string.Empty;

    [Parameter]
    public string? ResourceGroup { get; set; }

    [Parameter]
    public EventCallback OnAllocated { get; set; }

    private ModalDialog? _modal;
    private IpAddressDdlModelUi[] _ipAddresses = [];
    private QuotaStatsUi _stats = new();
    private bool _isLoading;
    private bool _isSaving;
    private bool _loadFailed;
    private bool _isOpen;
    /// <summary>
    /// Load generation. Async work keeps the value it started with and compares it after each await
    /// to tell whether it is stale.
    /// </summary>
    private int _loadVersion;
    private AllocateWebsiteIpAddressesUi Model = new();

    private int MaxIps
    {
        get
        {
            // A QuotaAvailable of -1 means no quota limit. With 5 free addresses, a quota of 3
            // gives 3 and -1 gives 5. Any other negative quota clamps to 0, which disables submit.
            if (_stats.QuotaAvailable != -1)
            {
                return Math.Max(0, Math.Min(_ipAddresses.Length, _stats.QuotaAvailable));
            }

            return _ipAddresses.Length;
        }
    }

    private bool DisableSubmit => _isLoading || _isSaving || _loadFailed || MaxIps == 0;

    private DropdownSelectorItem<string>[] IpAddresses => _ipAddresses
      .Select(x => new DropdownSelectorItem<string>(x.AddressId, x.ExternalIp))
      .ToArray();

    public async Task OpenDialog()
    {
        // Does nothing before the modal reference is set or while the dialog is already open, so a
        // second click cannot start a parallel load.
        if (_modal == null || _isOpen)
        {
            return;
        }

        _isOpen = true;
        _isLoading = true;
        _loadFailed = false;
        _ipAddresses = [];
        Model = new AllocateWebsiteIpAddressesUi
        {
            PackageId = PackageId,
            Pool = Pool,
            ResourceGroup = ResourceGroup,
            AmountOfRandomAddresses = 1
        };
        // Renders the empty loading state before the awaits, so stale addresses from an earlier
        // open never show.
        StateHasChanged();

        await _modal.OpenDialog();
        await LoadData();
    }

    private async Task LoadData()
    {
        var version = ++_loadVersion;
        _isLoading = true;
        _loadFailed = false;

        try
        {
            var addressesTask = Controller.GetUnallocatedIpAddresses(Model.PackageId, Model.ResourceGroup, Pool);
            var statsTask = Controller.GetUnallocatedIpAddressesStats(Model.PackageId, Model.ResourceGroup);
            // If either call throws, the await rethrows and the catch handles the error.
            await Task.WhenAll(addressesTask, statsTask);

            if (version != _loadVersion || !_isOpen)
            {
                return;
            }

            _ipAddresses = await addressesTask;
            _stats = await statsTask;
        }
        catch (Exception ex)
        {
            if (version != _loadVersion || !_isOpen)
            {
                return;
            }

            _loadFailed = true;
            await Client.Helpers.ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Only the newest load of an open dialog clears the loading flag, so a stale load
            // cannot hide the spinner of a current one.
            if (version == _loadVersion && _isOpen)
            {
                _isLoading = false;
                await InvokeAsync(StateHasChanged);
            }
        }
    }

    private void MethodChanged(IpAddressAllocateMethodUi? value)
    {
        // A cleared selection falls back to the enum's default member.
        Model.AllocateMethod = value ?? default;
    }

    private void AddressesChanged(IReadOnlyList<string> values)
    {
        Model.SelectedAddressIds = values.ToArray();
    }

    private async Task HandleSubmit()
    {
        if (DisableSubmit || !_isOpen)
        {
            return;
        }

        // In List mode the selected ids are counted, otherwise the requested random amount. With
        // MaxIps 3, two picked ids pass and a random amount of 4 warns.
        var selectedCount = Model.AllocateMethod == IpAddressAllocateMethodUi.List
          ? Model.SelectedAddressIds.Length
          : Model.AmountOfRandomAddresses;
        if (selectedCount < 1 || selectedCount > MaxIps)
        {
            await JsHelper.ToastWarning(JS, string.Format(LocalizationHelper.Localize(this, "InvalidAddressCount"), MaxIps));
            return;
        }

        // Takes the model and version before the confirmation prompt. A close or reopen during the
        // prompt replaces Model or bumps the version, and the check after the prompt then sees it.
        var model = Model;
        var version = _loadVersion;
        _isSaving = true;

        try
        {
            if (!await JsHelper.ConfirmYesNo(JS, LocalizationHelper.Localize(this, "ConfirmAllocate"), I.Class(IconUi.link, IconSize.Size_24x24)))
            {
                return;
            }

            if (!_isOpen || version != _loadVersion || model.PackageId != PackageId || model.Pool != Pool)
            {
                return;
            }

            await Controller.AllocateWebsiteIpAddresses(model);
            if (!_isOpen || version != _loadVersion)
            {
                return;
            }

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_AllocateWebsiteIpAddressesSuccess"));
            // Marks the dialog closed before the awaits that follow, so a stale-version check
            // elsewhere sees it as closed.
            _isOpen = false;
            await _modal!.Close();
            await OnAllocated.InvokeAsync();
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_AllocateWebsiteIpAddressesFailed"));
        }
        finally
        {
            // Also runs when the user cancels or a guard returns early, so the submit button is
            // enabled again.
            _isSaving = false;
        }
    }

    private void DialogClosed()
    {
        _isOpen = false;
        // Bumping the version invalidates any load or submit still in flight.
        _loadVersion++;
    }

    public void Dispose()
    {
        // Disposal uses the close path, so pending async work ends without touching component
        // state.
        DialogClosed();
    }
}
