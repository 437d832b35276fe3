/*
 * Renders a collapsible settings panel where the Azure CSP policy's partner IDs, client secret,
 * application name, reply URL, refresh token status and credential renewal window are edited. On
 * initialisation it asks the policy controller for the user's refresh token state, and the render
 * reflects that state. Each input's change callback writes straight into the bound Model.
 * RenderBody lays out the fields, and two helpers add labelled text inputs with a trailing
 * copy-to-clipboard button, using render regions so their sequence numbers stay independent.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TooltipComponent = TalleRex.Core.WebPortal.Components.FormControls.Tooltip.Tooltip;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;

/// <summary>
/// Builds its markup by hand with RenderTreeBuilder, so every sequence number is a fixed literal
/// that Blazor's diff relies on to match frames between renders.
/// </summary>
public class AuthorizePolicyEditor : ComponentBase
{
    /// <summary>
    /// Shown as the input placeholder for the two GUID-valued fields only.
    /// </summary>
    private const string GuidPlaceholder = "00000000-0000-0000-0000-000000000000";

    [Inject]
    private IJSRuntime Js { get; set; }
    
    [Inject]
    private IAzureCspPolicyController PolicyController { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Starts as Loading so the first render shows a spinner until the controller call returns.
    /// </summary>
    private RefreshTokenState _refreshTokenState = RefreshTokenState.Loading;
    
    [Parameter]
    public AzureCspPolicyUi Model { get; set; }

    [Parameter] 
    public EventCallback<AzureCspPolicyUi> ModelChanged { get; set; }
    
    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public EventCallback OnUpdateRefreshToken { get; set; }

    /// <summary>
    /// Derived on each access from the app's base URI, so the displayed reply URL always points at
    /// this deployment's api/AzureOAuthV2/ path.
    /// </summary>
    private string ReplayUrl => NavigationManager.BaseUri + "api/AzureOAuthV2/";

    /// <summary>
    /// Any exception is reported as a toast instead of propagating, so the component still renders;
    /// _refreshTokenState then stays Loading and the spinner remains.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _refreshTokenState = await PolicyController.GetRefreshTokenState(UserId);
        }
        catch (Exception e)
        {
            await global::TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, e);
        }
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The header and body are passed as RenderFragment parameters, so CollapsedPanel decides when
    /// the body is built.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "ThinLayout", true);
        builder.AddAttribute(2, "BodyClass", "w-card-body ml-auto mr-auto");
        builder.AddAttribute(3, "Header", (RenderFragment)(header =>
            header.AddContent(4, LocalizationHelper.Localize(this, "Microsoft Online Authorize Properties"))));
        builder.AddAttribute(5, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// Fields render in this order: partner ID, client ID, secret, application name, reply URL,
    /// refresh token and renewal days.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder)
    {
        RenderCopyableEditor(builder, 0,
            () => Model.PartnerId,
            () => Model.PartnerId,
            value => Model.PartnerId = value,
            GuidPlaceholder);

        RenderCopyableEditor(builder, 1,
            () => Model.PartnerApplicationClientId,
            () => Model.PartnerApplicationClientId,
            value => Model.PartnerApplicationClientId = value,
            GuidPlaceholder);

        // The secret gets no copy button, and its UseExisting flag is bound alongside the value so
        // the stored secret can be kept.
        builder.OpenComponent<SecretInputFor>(2);
        builder.AddAttribute(3, "For", (Expression<Func<string>>)(() => Model.PartnerApplicationClientSecret));
        builder.AddAttribute(4, "Value", Model.PartnerApplicationClientSecret);
        builder.AddAttribute(5, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => Model.PartnerApplicationClientSecret = value));
        builder.AddAttribute(6, "UseExisting", Model.UseExistingPartnerAppSecret);
        builder.AddAttribute(7, "UseExistingChanged",
            EventCallback.Factory.Create<bool>(this, value => Model.UseExistingPartnerAppSecret = value));
        builder.CloseComponent();

        // Passing null skips the Placeholder attribute entirely.
        RenderCopyableEditor(builder, 8,
            () => Model.PartnerApplicationName,
            () => Model.PartnerApplicationName,
            value => Model.PartnerApplicationName = value,
            null);

        // The reply URL is read-only and computed, so it has no ValueChanged binding, only a copy
        // button.
        builder.OpenComponent<EditorWithLabel>(9);
        builder.AddAttribute(10, "Label", LocalizationHelper.Localize(this, "Reply URL"));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(12, "div");
            content.AddAttribute(13, "class", "input-with-trailing-icon");
            content.OpenComponent<TextInput<string>>(14);
            content.AddAttribute(15, "ReadOnly", true);
            content.AddAttribute(16, "Value", ReplayUrl);
            content.CloseComponent();
            RenderCopyButton(content, 17, ReplayUrl);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(18);
        builder.AddAttribute(19, "Label", LocalizationHelper.Localize(this, "API Refresh token"));
        builder.AddAttribute(20, "ChildContent", (RenderFragment)RenderRefreshToken);
        builder.CloseComponent();

        // Binds the integer through NumberInput inside a tooltip that explains what the number of
        // days controls.
        builder.OpenComponent<EditorWithLabelFor<int>>(21);
        builder.AddAttribute(22, "For", (Expression<Func<int>>)(() => Model.DaysBeforeTenantCredentialsExpire));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TooltipComponent>(24);
            content.AddAttribute(25, "Title",
                LocalizationHelper.Localize(this, "Certificate and client secret will be renewed after this time"));
            content.AddAttribute(26, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<NumberInput<int>>(27);
                tooltip.AddAttribute(28, "Value", Model.DaysBeforeTenantCredentialsExpire);
                tooltip.AddAttribute(29, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => Model.DaysBeforeTenantCredentialsExpire = value));
                tooltip.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Left column shows a spinner while loading, otherwise the localized state value; right column
    /// holds the update button.
    /// </summary>
    private void RenderRefreshToken(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-fill");
        if (_refreshTokenState == RefreshTokenState.Loading)
        {
            builder.OpenComponent<Spinner>(4);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(5, "strong");
            builder.AddContent(6, LocalizationHelper.Localize(_refreshTokenState));
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "flex-fill text-right");
        builder.OpenComponent<LinkButton>(9);
        builder.AddAttribute(10, "Class", "btn btn-xs btn-primary mr-1 mt-1");
        // Clicking forwards to the parent's OnUpdateRefreshToken callback; this component does not
        // reload the token state itself.
        builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, OnUpdateRefreshToken));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(button =>
            button.AddContent(13, LocalizationHelper.Localize(this, "Update Refresh Token"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The field expression identifies the property to EditorWithLabelFor, while getValue and
    /// setValue read and write it at render and change time.
    /// </summary>
    private void RenderCopyableEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field,
        Func<string> getValue, Action<string> setValue, string placeholder)
    {
        // The region gives the nested frames their own sequence space starting at 0, so calling
        // this helper several times, with sequences 0, 1 and 8, does not clash.
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddAttribute(1, "For", field);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "input-with-trailing-icon");
            content.OpenComponent<TextInput<string>>(5);
            if (placeholder != null)
                content.AddAttribute(6, "Placeholder", placeholder);
            content.AddAttribute(7, "Value", getValue());
            // Because the callback's receiver is this component, each change triggers a re-render,
            // which refreshes both the input and the copy button's text.
            content.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            content.CloseComponent();
            // The value is read again here, so the copy button copies whatever the field held at
            // the last render.
            RenderCopyButton(content, 9, getValue());
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wrapped in its own region so callers can place it at any sequence number without colliding
    /// with its inner frames.
    /// </summary>
    private void RenderCopyButton(RenderTreeBuilder builder, int sequence, string textToCopy)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CopyToClipboard>(0);
        builder.AddAttribute(1, "Title", LocalizationHelper.Localize(this, "CopyToClipboard"));
        builder.AddAttribute(2, "TextToCopy", textToCopy);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
