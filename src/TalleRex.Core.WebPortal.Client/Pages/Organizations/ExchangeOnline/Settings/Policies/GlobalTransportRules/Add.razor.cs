/*
 * Renders the page for creating a global transport rule template and sends it to the server.
 * BuildRenderTree places three things inside a page container and a form validated by data
 * annotations: the shared transport rule editor, a checkbox for using the template as the customer
 * default, and submit/cancel buttons. All three are bound to the single _model instance, which is
 * created with defaults. A valid submit runs OnSave, which posts _model through the injected
 * controller proxy and then navigates to the global rules list. Cancel navigates there without
 * saving, and _isLoading only feeds the container's spinner flag.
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
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Settings.Policies.GlobalTransportRules;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
[Route("/settings/policies/global-transport-rules/add")]
public class Add : ComponentBase
{
    private bool _isLoading;
    /// <summary>
    /// The defaults set here appear in the editor on first render. The readonly field holds one
    /// instance, which the editor, the checkbox and OnSave all share.
    /// </summary>
    private readonly GlobalExchangeOnlineTransportRuleTemplateUi _model = new()
    {
        SetAuditSeverity = ExchangeOnlineTransportRuleSetAuditSeverity.Low,
        Mode = ExchangeOnlineTransportRuleMode.Enforce,
        SenderAddressLocation = ExchangeOnlineTransportRuleSenderAddressLocation.Header,
    };

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IExchangeOnlineTransportRuleController RulesProxy { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals for each source position so the renderer can match
        // frames between renders. Keep them constant and unique when adding markup instead of
        // computing them.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRulesAdd);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<EditForm>(4);
            container.AddComponentParameter(5, "Model", _model);
            container.AddComponentParameter(6, "ValidationType", FormValidationType.DataAnnotations);
            container.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSave));
            container.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<TransportRuleEditor>(9);
                // The editor gets _model typed as ExchangeOnlineTransportRuleUi. MinPriority 0 and
                // MaxPriority int.MaxValue give it the full non-negative int range, and IsGlobal
                // flags the global-template case.
                form.AddComponentParameter(10, "Model", (ExchangeOnlineTransportRuleUi)_model);
                form.AddComponentParameter(11, "MinPriority", 0);
                form.AddComponentParameter(12, "MaxPriority", int.MaxValue);
                form.AddComponentParameter(13, "IsGlobal", true);
                form.CloseComponent();

                form.OpenComponent<CheckBoxFor<bool>>(15);
                // For names the bound property, while Value and ValueChanged carry the two-way
                // binding by hand, so each toggle writes straight into
                // _model.UseAsDefaultForCustomers.
                form.AddComponentParameter(16, "For", (Expression<Func<bool>>)(() => _model.UseAsDefaultForCustomers));
                form.AddComponentParameter(17, "Value", _model.UseAsDefaultForCustomers);
                form.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
                {
                    _model.UseAsDefaultForCustomers = value;
                }));
                form.CloseComponent();

                form.OpenComponent<SubmitButtonsPanel>(20);
                form.AddComponentParameter(21, "ShowCancelAndExitButton", true);
                form.AddComponentParameter(22, "OnCancelAndExitClick", EventCallback.Factory.Create(this, OnCancel));
                form.AddComponentParameter(23, "ClearContainerStyle", true);
                form.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task OnSave()
    {
        try
        {
            // The spinner handle is disposed when the try block exits, so it closes after
            // navigation, or before the catch shows the error toast.
            await using GlobalSpinner _ = await JsHelper.ShowSpinner(Js);
            _isLoading = true;
            // If this call throws, navigation is skipped and the error is toasted, so the user
            // stays on the form with their input intact.
            await RulesProxy.AddGlobalTransportRuleTemplate(_model);
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset in finally so a failed save doesn't leave the container's spinner flag on.
            _isLoading = false;
        }
    }

    private void OnCancel()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules));
    }
}
