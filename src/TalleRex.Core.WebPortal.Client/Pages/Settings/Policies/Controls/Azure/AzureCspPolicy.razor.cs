/*
 * A Blazor component renders one Azure CSP policy form that hosts several policy editors and saves
 * the settings through the Azure CSP policy controller. On initialization it reads two OAuth
 * session-key cookies, one for Azure and one for AIP. For each key found, it asks the matching
 * controller to finish authorization and then deletes the cookie. Only after both checks does it
 * load the settings into Model. The Authorize and AIP editors' token-update callbacks validate the
 * whole form, fetch an authorization start URL and navigate to it. The five policy editors push
 * edits back through a shared callback that replaces Model.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;

public class AzureCspPolicy : ControlBase<AzureCspPolicyUi>
{
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree. The token-update handlers call
    /// FormValidate on it, so it is only usable after the first render.
    /// </summary>
    private FormBase<AzureCspPolicyUi> _form;
    /// <summary>
    /// Set before the exchange call, so a key is tried at most once per component instance even if
    /// the call fails.
    /// </summary>
    private bool _azureAuthKeyIsUsed = false;
    private bool _aipAuthKeyIsUsed = false;
    /// <summary>
    /// Passed to the form's spinner and set while a token exchange runs. Nothing resets it
    /// afterwards.
    /// </summary>
    private string _customSpinnerLabel;
    private AipPolicyEditor _aipPolicyEditor;

    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IStringLocalizer<AzureCspPolicy> L { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    
    [Inject] private IAipPolicyController AipPolicyController { get; set; }
    [Inject] private IAzureCspPolicyController AzureCspPolicyController { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormBase<AzureCspPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "CustomSpinnerLabel", _customSpinnerLabel);
        builder.AddComponentParameter(4, "UserId", UserId);
        builder.AddComponentParameter(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored. Every editor binds to Model directly.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment<EditContext>)(context => RenderEditors));
        // Sequence 36 is placed after the numbers 7 to 35 used by RenderEditors, so no sequence
        // value repeats.
        builder.AddComponentReferenceCapture(36, value => _form = (FormBase<AzureCspPolicyUi>)value);
        builder.CloseComponent();
    }

    private void RenderEditors(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AzureBillingPolicyEditor>(7);
        builder.AddComponentParameter(8, "Model", Model);
        builder.AddComponentParameter(9, "ModelChanged", ModelChangedCallback());
        builder.CloseComponent();

        builder.OpenComponent<OmsWorkspacePolicyEditor>(11);
        builder.AddComponentParameter(12, "UserId", UserId);
        builder.AddComponentParameter(13, "Model", Model);
        builder.AddComponentParameter(14, "ModelChanged", ModelChangedCallback());
        builder.CloseComponent();

        builder.OpenComponent<AuthorizePolicyEditor>(16);
        builder.AddComponentParameter(17, "UserId", UserId);
        builder.AddComponentParameter(18, "OnUpdateRefreshToken", EventCallback.Factory.Create(this, UpdateRefreshToken));
        builder.AddComponentParameter(19, "Model", Model);
        builder.AddComponentParameter(20, "ModelChanged", ModelChangedCallback());
        builder.CloseComponent();

        builder.OpenComponent<AipPolicyEditor>(22);
        builder.AddComponentParameter(23, "OnUpdateRefreshToken", EventCallback.Factory.Create(this, UpdateAipRefreshToken));
        builder.AddComponentParameter(24, "UserId", UserId);
        builder.AddComponentParameter(25, "Model", Model);
        builder.AddComponentParameter(26, "ModelChanged", ModelChangedCallback());
        builder.AddComponentReferenceCapture(27, value => _aipPolicyEditor = (AipPolicyEditor)value);
        builder.CloseComponent();

        builder.OpenComponent<MsolServicePolicyEditor>(29);
        builder.AddComponentParameter(30, "Model", Model);
        builder.AddComponentParameter(31, "ModelChanged", ModelChangedCallback());
        builder.CloseComponent();

        builder.OpenComponent<DisplayModel>(33);
        builder.AddComponentParameter(34, "Model", (object)Model);
        // DisplayModel receives Model but no ModelChanged callback, so it only reads the model.
        builder.AddComponentParameter(35, "Visible", false);
        builder.CloseComponent();
    }

    private EventCallback<AzureCspPolicyUi> ModelChangedCallback()
    {
        // A new callback is created on each render. Assigning Model replaces this component's
        // instance, and the next render passes it to every editor.
        return EventCallback.Factory.Create<AzureCspPolicyUi>(this, value => Model = value);
    }

    protected override async Task OnInitializedAsync()
    {
       
        // The try/finally clears IsLoading even when a call throws. Exceptions from
        // GetAzureCspPolicySettings are not caught, so base.OnInitializedAsync is then skipped.
        IsLoading = true;

        try
        {
            var commonJs = new CommonJS(Js);

            // Both token exchanges run before the settings are fetched, so the model is read after
            // any token update has been saved.
            await RequestAzureRefreshTokenUpdatingIfNeed(commonJs);
            await RequestAipRefreshTokenUpdatingIfNeed(commonJs);

            Model = await AzureCspPolicyController.GetAzureCspPolicySettings(UserId);
        }
        finally
        {
            IsLoading = false;
        }

        await base.OnInitializedAsync();
    }

    // we to check refresh token what we received after authorization process from Microsoft Azure
    private async Task RequestAzureRefreshTokenUpdatingIfNeed(CommonJS commonJs)
    {
        
        // and pass this session key to web api for geting confirmation on update refreshToken
        var authKey = await commonJs.GetCookie(AzureCspPolicyUi.AzureOAuthSessionKey);

        // A null cookie means no authorization round trip is pending, and nothing is done.
        if (authKey != null && !_azureAuthKeyIsUsed)
        {
            
            try
            {
                _azureAuthKeyIsUsed = true;
                
                _customSpinnerLabel = L["Requesting Refresh token..."];
                
                // Rerenders so the spinner label shows before the awaited controller call.
                StateHasChanged();
                // final approve
                await AzureCspPolicyController.AuthProcessFinish(UserId, authKey);

                // The cookie is deleted only after AuthProcessFinish succeeds. On failure it
                // stays, and the guard flag stops a retry in this instance.
                await commonJs.DeleteCookie(AzureCspPolicyUi.AzureOAuthSessionKey);

                // The state is checked after saving, so a non-OK result reports an access problem
                // while the token itself is already stored.
                var state = await AzureCspPolicyController.GetRefreshTokenState(UserId);

                if (state == RefreshTokenState.OK)
                {
                    await JsHelper.ToastSuccess(Js, L["Refresh token has been successfully updated."], null, 5000);
                }
                else
                {
                    await JsHelper.ToastError(Js, L["Refresh token was saved, but Microsoft Graph access still fails. Check the application's Graph permissions."], null, 5000);
                }
                
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);   
            }
        }
    }

    private async Task RequestAipRefreshTokenUpdatingIfNeed(CommonJS commonJs)
    {
        
        // and pass this session key to web api for geting confirmation on update refreshToken
        var authKey = await commonJs.GetCookie(AzureCspPolicyUi.AipOAuthSessionKey);

        if (authKey != null && !_aipAuthKeyIsUsed)
        {
            
            try
            {
                // Same once-only guard as the Azure path, using its own flag and cookie.
                _aipAuthKeyIsUsed = true;
                
                _customSpinnerLabel = L["Requesting Refresh token..."];
                
                StateHasChanged();
                // final approve
                await AipPolicyController.AuthProcessFinish(UserId, authKey);


                // Unlike the Azure path, no token state is checked here. The success toast also
                // comes before the cookie is deleted.
                await JsHelper.ToastSuccess(Js, L["Refresh token has been successfully updated."], null, 5000);

                
                await commonJs.DeleteCookie(AzureCspPolicyUi.AipOAuthSessionKey);
                
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);   
            }
        }
    }

  
    protected override async Task HandleSubmit()
    {
        try
        {
            // Failures are shown as a toast and not rethrown, so the form stays as edited.
            await AzureCspPolicyController.SaveAzureCspPolicySettings(UserId, Model);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Callback for the Authorize editor. An invalid form does nothing, so the user never leaves
    /// with unsaved, invalid settings.
    /// </summary>
    private async Task UpdateRefreshToken()
    {
        try
        {
            // form validate

            if (await _form.FormValidate())
            {
                // The current Model is sent with the request, so the start URL reflects unsaved
                // edits.
                var url = await AzureCspPolicyController.GetAuthProcessStartUrl(Model, UserId);

                NavigationManager.NavigateTo(url, forceLoad: false, false);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Mirrors UpdateRefreshToken but uses the AIP controller, and is wired to the AIP editor's
    /// callback.
    /// </summary>
    private async Task UpdateAipRefreshToken()
    {
        try
        {
            // form validate

            if (await _form.FormValidate())
            {
                var url = await AipPolicyController.GetAuthProcessStartUrl(Model, UserId);

                NavigationManager.NavigateTo(url, forceLoad: false, false);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
