using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365;

/// <summary>
/// The user's Microsoft 365 licences on the Office 365 tab: the Microsoft 365 user switch, the Azure object id,
/// the assigned licences (each changed or removed through its buttons) and the licences that can be added. Every
/// action goes through IUserOffice365LicensesController, which answers the updated model.
/// </summary>
public partial class Office365Licenses : ComponentBase
{
    private bool _isBusy;
    private int? _deletingLicenseId;
    private int? _changingLicenseId;
    private string? _selectedOfferId;
    private DropdownSelectorItem<string>[] _licensesForChange = [];

    [Inject] private IUserOffice365LicensesController Controller { get; set; } = default!;

    [Inject] private IJSRuntime Js { get; set; } = default!;

    [Inject] private IStringLocalizer<Office365Licenses> L { get; set; } = default!;

    [Parameter] public int OrgItemId { get; set; }

    [Parameter] public int PackageId { get; set; }

    [Parameter] public int AccountId { get; set; }

    [Parameter] public OrgUserOffice365Model Model { get; set; } = default!;

    [Parameter] public EventCallback<OrgUserOffice365Model> ModelChanged { get; set; }

    /// <summary>
    /// The licences that can be added; those of a renewing subscription are listed disabled.
    /// </summary>
    private DropdownSelectorItem<string>[] LicensesToAdd => Model.ChosenLicensesItems
        .Select(i => new DropdownSelectorItem<string>(i.Value, i.Text, Model.ChosenLicensesDisabledItems.Contains(i.Value)))
        .ToArray();

    /// <summary>
    /// The licences are loaded for this editor alone: a model answered to the page gives the page's form a new
    /// model, and the form then builds this editor anew, which would load them again without end.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RunAsync(() => Controller.SetUserOffice365ModelLicenses(OrgItemId, AccountId, Model, PackageId), answerPage: false);
    }

    private Task SetO365User(bool isO365User)
    {
        // The service compares the state asked for (IsO365Account) with the user's own.
        Model.ChkO365UserChecked = Model.IsO365Account = isO365User;
        return RunAsync(() => Controller.SetUserSynchronizationWithAad(Model, PackageId));
    }

    private Task AttachAzureObjectId() => RunAsync(() => Controller.AttachAzureObjectId(Model, PackageId));

    private Task RecreateO365User() => RunAsync(() => Controller.RecreateO365User(Model));

    private async Task AddLicense()
    {
        var offerId = _selectedOfferId;
        await RunAsync(() => Controller.AddLicenseToUser(Model, offerId!));
        _selectedOfferId = null;
    }

    private async Task DeleteLicense(O365UserLicenseUi license)
    {
        _deletingLicenseId = license.Id;
        try
        {
            await RunAsync(() => Controller.DeleteUserLicense(Model, license.Id));
        }
        finally
        {
            _deletingLicenseId = null;
        }
    }

    private async Task OpenChangeLicense(O365UserLicenseUi license)
    {
        try
        {
            var licenses = await Controller.GetLicensesForChange(Model, license.OfferId ?? string.Empty, license.Id);
            _licensesForChange = licenses.Select(i => new DropdownSelectorItem<string>(i.Value, i.Text)).ToArray();
            Model.LicenseOfferIdForChange = null!;
            _changingLicenseId = license.Id;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private void CloseChangeLicense()
    {
        _changingLicenseId = null;
        _licensesForChange = [];
    }

    private async Task ChangeLicense(O365UserLicenseUi license)
    {
        await RunAsync(() => Controller.ChangeLicense(Model, license.Id));
        CloseChangeLicense();
    }

    /// <summary>
    /// Runs one action on the server and takes the model it answers (and hands it to the page unless told not to);
    /// an error is shown as a toast.
    /// </summary>
    private async Task RunAsync(Func<Task<OrgUserOffice365Model>> action, bool answerPage = true)
    {
        _isBusy = true;
        try
        {
            Model = await action();
            if (answerPage)
                await ModelChanged.InvokeAsync(Model);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isBusy = false;
        }
    }
}
