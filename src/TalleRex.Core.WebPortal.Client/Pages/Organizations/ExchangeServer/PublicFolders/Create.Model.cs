/*
 * Blazor page for creating a public folder: on startup it asks the controller for an initial
 * create model, using the package and organization item ids read from the query string. The email
 * picker callback copies the chosen account name and domain into that model. Submitting validates
 * the form, then runs the creation through the cascaded background-action runner with localized
 * start and success messages. It then navigates to the new folder's settings page, passing the
 * returned id. Exceptions in loading or saving are shown as a toast through JavaScript interop.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders;

/// <summary>
///     Create public folder
/// </summary>
public partial class Create : ComponentBase
{
    /// <summary>
    ///     Cascade property
    /// </summary>
    [CascadingParameter]
    public Client.Shared.Notifications.BackgroundActions BackgroundActions { get; set; }
        
    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IPublicFoldersController Controller { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Initialization data load
        try
        {
            _loading = true;
            // If this call throws, _model stays null and the error is toasted instead.
            _model = await Controller.InitializeCreateModel(PackageId, OrgItemId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        await base.OnInitializedAsync();
        // Cleared after the try/catch, so the loading state ends whether or not the model loaded.
        _loading = false;
    }

    private void EmailChaged(OrgEmailAddress email)
    {
        // Both parts are taken from the picked address, so the model always holds the account and
        // domain of the same selection.
        _model.AccountName = email.AccountName;
        _model.Domain = email.DomainName;
    }

    private async Task CreatePublicFolder()
    {
        try
        {
            // When validation fails nothing is sent and no navigation happens.
            if (await _form.Validate())
            {
                // Set inside the lambda below and read after it, so it keeps 0 unless the
                // controller call assigns the new id.
                int publicFolderId = 0;
                _updating = true;
                await BackgroundActions
                    .RunActionAsync(async () =>
                    {
                        publicFolderId = await Controller.CreatePublicFolder(OrgItemId, _model);
                    },
                    this.Localize("Init.Create"),
                    this.Localize("Success.Create"),
                    string.Empty);
                // For example, a returned id of 42 becomes the Id query value "42", formatted with
                // the invariant culture so no culture-specific digits or separators appear.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                        Control.SpaceExchangeServer_PublicFolderSettings,
                        null,
                        PackageId,
                        OrgItemId,
                        new QueryParams { { QueryParam.Id, publicFolderId.ToString(CultureInfo.InvariantCulture) } }),
                    replace: false,
                    forceLoad: false
                );
            }
        }
        catch(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Reached after success, failed validation and caught exceptions alike, so the page leaves
        // its updating state on each of those paths.
        _updating = false;
    }

    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form;
    private bool _loading = false;
    private TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.PublicFolderCreateUi _model;
    private bool _updating = false;
}
