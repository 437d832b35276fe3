/*
 * Code-behind for a Blazor component that checks the bound TaxJar settings with the server and
 * reports the result as a toast. ValidateSettings shows a spinner, sends the user id, token,
 * existing-token flag and address through the injected controller, and picks a success or failure
 * message from the boolean reply; any exception becomes an error toast instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class EcommerceTaxJarSettings : ComponentBase
{
    [Inject] protected IEcommerceController Controller { get; set; } = null!;

    [Inject] protected IJSRuntime JS { get; set; } = null!;

    [Parameter] public TaxJarSettingsUi Model { get; set; } = null!;
    [Parameter] public int UserId { get; set; }

    private async Task ValidateSettings()
    {
        try
        {
            // The spinner is disposed asynchronously when the try block exits, including when the
            // verification call throws.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // A null token is sent as an empty string.
            var valid = await Controller.VerifyTaxJarSettings(UserId, Model.ApiToken ?? string.Empty, Model.UseExistingApiToken, Model.Address);
            if (valid)
            {
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<EcommerceTaxJarSettings>(this, "Message_SettingTestSuccess"));
            }
            else
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<EcommerceTaxJarSettings>(this, "Message_SettingTestFail"));
            }
        }
        catch (Exception ex)
        {
            await Client.Helpers.ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<EcommerceTaxJarSettings>(this, "Message_RequestFailed"));
        }
    }
}
