/*
 * Loads the virtual machine's configuration model by Id and saves it back. Saving happens only
 * when a model exists and management is allowed for PackageId. After a successful save it
 * navigates back to the configuration page for the same item.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

public partial class EditConfiguration : EditBase
{
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    private VirtualMachineTemplateUi? _model;
    /// <summary>
    /// True during Save; the finally block resets it on success, failure or skipped save.
    /// </summary>
    private bool _isSaveLoading;

    protected override async Task BaseOnInitializedAsync()
    {
        _model = await VirtualMachinesController.GetVirtualMachineConfigurationDetails(Id);
    }

    private async Task Save()
    {
        try
        {
            _isSaveLoading = true;
            // await using disposes the spinner when the try block exits, including when an
            // exception is thrown.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            // If the model is null or management is not allowed, Save ends without a toast, an
            // error or a redirect.
            if (_model is not null && await VirtualMachinesController.IsVirtualMachineManagementAllowed(PackageId))
            {
                await VirtualMachinesController.UpdateVirtualMachineConfiguration(Id, _model);
                await JsHelper.ToastSuccess(Js);
                // Reached only after the update and the toast succeed, so a failed save keeps the
                // user on the form.
                RedirectBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isSaveLoading = false;
        }
    }

    /// <summary>
    /// Formats Id with the invariant culture, so an Id of 1234 becomes "1234" with no group
    /// separator in any locale.
    /// </summary>
    private void RedirectBack() =>
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.SpaceVPS2016_VpcConfig,
                packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceVPS2016_ItemId, Id.ToString(CultureInfo.InvariantCulture) }
                }));
}
