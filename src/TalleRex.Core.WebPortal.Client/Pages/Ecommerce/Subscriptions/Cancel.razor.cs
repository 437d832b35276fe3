/*
 * A Blazor page where the user picks how a subscription is to be cancelled, before going on to a
 * summary page. On initialization it reads the user's subscription policy, which supplies a note
 * and decides whether an immediate option is offered, and then loads the subscription record.
 * Rendering shows a spinner until that record is loaded. The form then shows the next billing
 * date, the note and a radio list of modes. Submitting passes record, parent and chosen mode to
 * the summary page as query values, while Back returns to the edit page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

/// <summary>
/// The route has no path parameters, so the user, record and parent ids come only from the query
/// string.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/ecommerce/subscriptions/cancel")]
public class Cancel : ComponentBase
{
    /// <summary>
    /// Stays null until OnInitializedAsync has loaded the record; BuildRenderTree checks this to
    /// choose between the form and the spinner.
    /// </summary>
    private SubscriptionUi _model = null!;
    
    /// <summary>
    /// Keys are sorted by the enum's underlying value, so radio items appear in enum order, not
    /// insertion order; EndOfPeriod is always present.
    /// </summary>
    private readonly SortedDictionary<SubscriptionCancellationModeUi, string> _cancelOptions = new()
    {
        { SubscriptionCancellationModeUi.EndOfPeriod, LocalizationHelper.Localize(SubscriptionCancellationModeUi.EndOfPeriod) } 
    };
    
    /// <summary>
    /// Comes from the policy; a null or empty note hides the note row entirely.
    /// </summary>
    private string? _cancellationNote;
    private SubscriptionCancellationModeUi _selectedCancellationMode;

    #region Parameters

    /// <summary>
    /// A missing or non-numeric query value leaves the property at 0, which is then sent to the
    /// controllers as is.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int RecordId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "parentId")]
    public int ParentId { get; set; }

    #endregion Parameters

    #region Decorators

    [Inject] protected ITalleRexPoliciesController TalleRexPoliciesController { get; set; } = null!;
    [Inject] protected IEcommerceController EcommerceController { get; set; } = null!;
    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    #endregion Decorators

    #region Lifecycle methods

    /// <summary>
    /// The policy is awaited before the record, so the options and the note are set before _model
    /// becomes non-null and the form first renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var subscriptionsPolicy = await TalleRexPoliciesController.GetSubscriptionsPolicySettings(UserId);

        _cancellationNote = subscriptionsPolicy.SubscriptionSettings.CancellationNote;

        // Immediate cancellation is offered only when the policy allows it and the user's
        // permission for subscriptions includes the Create flag; HasFlag passes if Create is one
        // of several flags set.
        if (subscriptionsPolicy.SubscriptionSettings.ImmediateCancelAllowed)
        {
            var permission = AuthHelper.GetPermission(await AuthStateProvider.GetCurrentUser(), PeerPerm.EcommerceSubscriptions);
            var hasCreatePermission = permission.HasFlag(RoleAccessTypeUi.Create);
            
            // Indexer assignment adds or overwrites, so a repeated initialization cannot throw on
            // a duplicate key.
            if (hasCreatePermission)
                _cancelOptions[SubscriptionCancellationModeUi.Immediately] = LocalizationHelper.Localize(SubscriptionCancellationModeUi.Immediately);
        }
        
        // EndOfPeriod is always among the options, so the default selection always matches a shown
        // radio item.
        _selectedCancellationMode = SubscriptionCancellationModeUi.EndOfPeriod;

        // Until this await completes, any render in the meantime sees a null _model and shows the
        // spinner.
        _model = await EcommerceController.GetEcSubscription(UserId, RecordId);
    }

    #endregion Lifecycle methods

    #region Rendering

    /// <summary>
    /// The render tree is built by hand; each sequence number must stay a fixed literal tied to its
    /// call site, because the diffing relies on them to match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.Ecommerce_SubscriptionsCancel);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(3, "Class", "redesigned header-border-bottom");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            // The early return makes the spinner the fallback only while the record is not yet
            // loaded.
            if (_model is not null)
            {
                content.OpenComponent<ProductHeader>(5);
                content.AddComponentParameter(6, "UserId", UserId);
                content.AddComponentParameter(7, "RecordId", RecordId);
                content.CloseComponent();

                content.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(9);
                content.AddComponentParameter(10, "Model", (object)_model);
                // Next runs only after the form's EditContext validates successfully; the
                // EditContext itself is not used.
                content.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Next));
                content.AddComponentParameter(12, "FormClass", "responsive-container");
                // The EditContext argument is ignored, and RenderForm is passed as a method group
                // that serves as the fragment.
                content.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
                content.CloseComponent();
                return;
            }

            content.OpenComponent<Spinner>(47);
            content.AddComponentParameter(48, "Class", "spinner centered");
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder form)
    {
        form.OpenElement(14, "div");
        form.AddAttribute(15, "class", "horizontal-form mb-4");

        form.OpenComponent<EditorWithLabelFor<DateTime>>(16);
        // The expression points the labelled wrapper at _model.NextBillingAt.
        form.AddComponentParameter(17, "For", (Expression<Func<DateTime>>)(() => _model.NextBillingAt));
        form.AddAttribute(18, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<DateTime>>(19);
            // The input is read-only, though ValueChanged still writes any value back to the
            // model.
            editor.AddComponentParameter(20, "ReadOnly", true);
            editor.AddComponentParameter(21, "Value", _model.NextBillingAt);
            editor.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _model.NextBillingAt = value));
            editor.CloseComponent();
        }));
        form.CloseComponent();

        if (!string.IsNullOrEmpty(_cancellationNote))
        {
            form.OpenComponent<EditorWithLabel>(23);
            form.AddComponentParameter(24, "Label", LocalizationHelper.Localize(this, "Note"));
            form.AddAttribute(25, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(26);
                editor.AddComponentParameter(27, "ReadOnly", true);
                editor.AddComponentParameter(28, "Value", _cancellationNote);
                editor.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _cancellationNote = value));
                editor.CloseComponent();
            }));
            form.CloseComponent();
        }

        form.OpenComponent<EditorWithLabel>(30);
        form.AddComponentParameter(31, "Label", LocalizationHelper.Localize(this, "CancellationMode"));
        form.AddAttribute(32, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<Radio<SubscriptionCancellationModeUi>>(33);
            // The dictionary keys are the selectable values and its strings are the labels shown.
            editor.AddComponentParameter(34, "Items", _cancelOptions);
            editor.AddComponentParameter(35, "Inline", false);
            editor.AddComponentParameter(36, "Class", "my-2");
            editor.AddComponentParameter(37, "SelectedItem", _selectedCancellationMode);
            // The choice is kept in the field that Next later reads; it is not part of the form's
            // model.
            editor.AddComponentParameter(38, "SelectedItemChanged", EventCallback.Factory.Create<SubscriptionCancellationModeUi>(this, value => _selectedCancellationMode = value));
            editor.CloseComponent();
        }));
        form.CloseComponent();

        form.CloseElement();

        form.OpenComponent<SubmitButtonsPanel>(40);
        form.AddComponentParameter(41, "ShowCancelAndExitButton", true);
        form.AddComponentParameter(42, "ShowSaveButton", true);
        form.AddComponentParameter(43, "ClearContainerStyle", true);
        // Cancel-and-exit calls Back; the other button is labelled Next.
        form.AddComponentParameter(44, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Back));
        form.AddComponentParameter(45, "CancelAndExitButtonText", LocalizationHelper.Localize(this, "Back"));
        form.AddComponentParameter(46, "SaveButtonText", LocalizationHelper.Localize(this, "Next"));
        form.CloseComponent();
    }

    #endregion Rendering

    #region Helpers

    /// <summary>
    /// Only navigation happens here; the chosen mode is passed on as its numeric enum value.
    /// </summary>
    private void Next()
    {
        // The mode is cast to int so the query carries a number that the summary page can parse,
        // not a localized name.
        var cancellationMode = (int)_selectedCancellationMode;

        // Invariant culture keeps the numbers as plain digits whatever the client culture is.
        var url = UrlInfo.BuildUrl(
            Control.Ecommerce_SubscriptionsCancelSummary, UserId, 
            queryParams: new QueryParams
            {
                { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture) },
                { QueryParam.Ecommerce_All_ParentId, ParentId.ToString(CultureInfo.InvariantCulture) },
                { QueryParam.Ecommerce_Subscription_CancellationMode, cancellationMode.ToString(CultureInfo.InvariantCulture) }
            }
        );
        
        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// Returns to the subscription edit page for the same record and parent; the chosen mode is
    /// dropped.
    /// </summary>
    private void Back()
    {
        var url = UrlInfo.BuildUrl(
            Control.Ecommerce_SubscriptionsEdit, UserId, 
            queryParams: new QueryParams
            {
                { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture) },
                { QueryParam.Ecommerce_All_ParentId, ParentId.ToString(CultureInfo.InvariantCulture) }
            }
        );
        
        NavigationManager.NavigateTo(url);
    }

    #endregion Helpers
}
