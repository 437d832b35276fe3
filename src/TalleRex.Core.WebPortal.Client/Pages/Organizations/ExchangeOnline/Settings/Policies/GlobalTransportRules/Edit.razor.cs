/*
 * Renders the page for editing an existing global transport rule template, chosen by the id query
 * parameter. OnInitializedAsync fetches the template once into _model and clears _isLoading in
 * finally. BuildRenderTree then shows the same editor, default-for-customers checkbox and
 * submit/cancel form as the add page, all bound to _model. While loading, only the container
 * spinner shows. If loading ends with no model, a localized not-found message takes the form's
 * place. A valid submit sends _model back through the update call and returns to the global rules
 * list, and cancel returns without saving.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Settings.Policies.GlobalTransportRules;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
[Route("/settings/policies/global-transport-rules/edit")]
public class Edit : ComponentBase
{
    /// <summary>
    /// Filled from the id query string value. When the query has no id it stays 0, and the fetch
    /// then receives that 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    /// <summary>
    /// Starts true so the first render, which happens before the fetch completes, shows the spinner
    /// and not the not-found message.
    /// </summary>
    private bool _isLoading = true;
    private GlobalExchangeOnlineTransportRuleTemplateUi? _model;

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IExchangeOnlineTransportRuleController RulesProxy { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRulesEdit);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
        {
            // There are three render states. A loaded model shows the form. No model while still
            // loading renders nothing inside the spinning container. No model after loading shows
            // not-found.
            if (_model != null)
            {
                container.OpenComponent<EditForm>(4);
                container.AddComponentParameter(5, "Model", _model);
                container.AddComponentParameter(6, "ValidationType", FormValidationType.DataAnnotations);
                container.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSave));
                container.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<TransportRuleEditor>(9);
                    // The null-forgiving operators in this fragment and its callbacks rely on the
                    // enclosing _model != null check. The only assignment to _model is in
                    // OnInitializedAsync, so a loaded model is never reset to null.
                    form.AddComponentParameter(10, "Model", (ExchangeOnlineTransportRuleUi)_model!);
                    form.AddComponentParameter(11, "MinPriority", 0);
                    form.AddComponentParameter(12, "MaxPriority", int.MaxValue);
                    form.AddComponentParameter(13, "IsGlobal", true);
                    form.CloseComponent();

                    form.OpenComponent<CheckBoxFor<bool>>(15);
                    form.AddComponentParameter(16, "For", (Expression<Func<bool>>)(() => _model!.UseAsDefaultForCustomers));
                    form.AddComponentParameter(17, "Value", _model!.UseAsDefaultForCustomers);
                    form.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
                    {
                        _model!.UseAsDefaultForCustomers = value;
                    }));
                    form.CloseComponent();

                    form.OpenComponent<SubmitButtonsPanel>(20);
                    form.AddComponentParameter(21, "ShowCancelAndExitButton", true);
                    form.AddComponentParameter(22, "OnCancelAndExitClick", EventCallback.Factory.Create(this, OnCancel));
                    form.AddComponentParameter(23, "ClearContainerStyle", true);
                    form.CloseComponent();
                }));
                container.CloseComponent();
            }
            else if (!_isLoading)
            {
                container.OpenElement(24, "div");
                container.AddAttribute(25, "class", "text-muted");
                // Reached when the fetch threw, which has already been toasted, or when it
                // returned null.
                container.AddContent(26, LocalizationHelper.Localize(this, "Error_NotFound"));
                container.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // A thrown error leaves _model null. The finally then clears _isLoading so the next
            // render shows not-found instead of spinning indefinitely.
            _model = await RulesProxy.GetGlobalTransportRuleTemplate(Id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task OnSave()
    {
        try
        {
            // Disposed when the try block exits, before the catch toasts any error.
            await using GlobalSpinner _ = await JsHelper.ShowSpinner(Js);
            _isLoading = true;
            // _model is non-null here because the form, and so its submit, only renders once a
            // model has loaded.
            await RulesProxy.UpdateGlobalTransportRuleTemplate(_model!);
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset in finally so a failed update doesn't leave the spinner flag on while the user
            // stays on the form.
            _isLoading = false;
        }
    }

    private void OnCancel()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules));
    }
}
