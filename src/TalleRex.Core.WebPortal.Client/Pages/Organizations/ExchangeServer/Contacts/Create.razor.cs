/*
 * Creates an Exchange contact for the organization item and package taken from the query string.
 * CreateContact removes spaces from the email and validates the form. It then runs the controller
 * call through the cascaded BackgroundActions runner with localized start, success and error
 * messages, and returns to the contacts list for the same package and item. Any exception is shown
 * as a toast, and the busy flag is cleared afterwards.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts;

[Layout(typeof(MainLayout))]
[Authorize]
public partial class Create
{
    /// <summary>
    /// Read from the orgItemId query value and stays 0 when that value is absent; it is passed to
    /// both the controller call and the return URL.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Supplied by an ancestor component; CreateContact dereferences it without a null check.
    /// </summary>
    [CascadingParameter] public BackgroundActions? BackgroundActions { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private IExchangeServerContactsController Controller { get; set; } = default!;

    private EOCreateContact? _model;
    private bool _isUpdating;

    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _editForm = null!;

    protected override void OnInitialized()
    {
        _model = new EOCreateContact();
        base.OnInitialized();
    }

    private async Task CreateContact()
    {
        try
        {
            _model!.Email = _model.Email?.Trim().Replace(" ", string.Empty, StringComparison.InvariantCulture) ?? string.Empty;

            if (await _editForm.Validate())
            {
                _isUpdating = true;

                await BackgroundActions!.RunActionAsync(
                    async () => { await Controller.CreateContact(OrgItemId, _model.Name ?? string.Empty, _model.Email ?? string.Empty); },
                    this.Localize("Init.Create"), this.Localize("Success.Create"), this.Localize("Error.Create"));

                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Contacts, packageId: PackageId,
                    orgItemId: OrgItemId));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached after success, after failed validation and after a caught exception alike.
        _isUpdating = false;
    }
}
