/*
 * Renders a collapsible panel for the Purview Information Protection settings of an Azure CSP
 * policy and writes every edit straight into the bound Model. A switch toggles Model.AipEnabled;
 * while it is on, the panel shows a refresh-token control, an app display name field with a copy
 * button and, once the refresh token is Active, a sensitivity label picker. Token state and labels
 * come from IAipPolicyController during initialization and again whenever the switch fires its
 * OnChanged callback. _refreshTokenState and _aipLabels are the shared state that decides what the
 * render shows.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;

using System.Linq.Expressions;
using global::TalleRex.Core.WebPortal.Components.FormControls;
using global::TalleRex.Core.WebPortal.Components.FormControls.Select2;
using Controllers.Settings.Policies.Azure;
using Dto.Settings.Policies.Azure;
using Dto.Settings.SystemSettings;
using Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using global::TalleRex.Core.WebPortal.Shared.Helpers;
using SystemSettings.Components;

public class AipPolicyEditor : ComponentBase
{
    /// <summary>
    /// Picker items, with one group per label parent name; filled only by InitializeInternal and
    /// null until a load succeeds.
    /// </summary>
    private Select2Group[] _aipLabels;
    
    /// <summary>
    /// Data been updated.
    /// </summary>
    [Parameter]
    public AzureCspPolicyUi Model { get; set; }
    
    /// <summary>
    /// Model changed event.
    /// </summary>
    [Parameter]
    public EventCallback<AzureCspPolicyUi> ModelChanged { get; set; }

    /// <summary>
    /// On update refresh token.
    /// </summary>
    [Parameter]
    public EventCallback OnUpdateRefreshToken { get; set; }

    /// <summary>
    /// User id.
    /// </summary>
    [Parameter]
    public int UserId { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IAipPolicyController PolicyController { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Replay url.
    /// </summary>
    private string ReplayUrl => NavigationManager.BaseUri + "api/AipOAuthV2/";

    /// <summary>
    /// Builds the panel.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The literal sequence numbers skip values because AddEditorWithLabel uses three in a row,
        // e.g. 6, 7 and 8, so the next literal inside that fragment starts at 9.
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", true);
        builder.AddComponentParameter(2, "BodyClass", "w-card-body ml-auto mr-auto");
        builder.AddAttribute(3, "Header", (RenderFragment)(header =>
        {
            header.AddContent(4, LocalizationHelper.Localize(this, "Purview Information Protection Properties", null));
        }));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            AddEditorWithLabel(body, 6, () => Model.AipEnabled, enabled =>
            {
                enabled.OpenComponent<CheckBox>(9);
                enabled.AddComponentParameter(10, "IsSwitch", true);
                // Toggling the switch reruns the whole initialization, which fetches the token
                // state again and reloads the labels, rather than only storing the new value.
                enabled.AddComponentParameter(11, "OnChanged", EventCallback.Factory.Create<bool>(this, OnInitializedAsync));
                enabled.AddComponentParameter(12, "Checked", Model.AipEnabled);
                enabled.AddComponentParameter(13, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.AipEnabled = value));
                enabled.CloseComponent();
            });

            // The refresh-token and display name editors exist only while AIP is enabled, so
            // turning it off removes them from the render tree.
            if (Model.AipEnabled)
            {
                body.OpenComponent<RefreshToken>(14);
                body.AddComponentParameter(15, "OnUpdateRefreshToken", EventCallback.Factory.Create(this, OnUpdateRefreshTokenInternal));
                body.AddComponentParameter(16, "GetRefreshTokenState", new Func<Task<RefreshTokenState>>(GetRefreshTokenState));
                body.AddComponentParameter(17, "ReplayUrl", ReplayUrl);
                body.AddComponentParameter(18, "Model", Model.AipRefreshToken);
                body.AddComponentParameter(19, "ModelChanged", EventCallback.Factory.Create<RefreshTokenModel>(this, value => Model.AipRefreshToken = value));
                body.CloseComponent();

                AddEditorWithLabel(body, 21, () => Model.AipAppDisplayName, displayName =>
                {
                    displayName.OpenElement(24, "div");
                    displayName.AddAttribute(25, "class", "input-with-trailing-icon");
                    displayName.OpenComponent<TextInput<string>>(26);
                    displayName.AddComponentParameter(27, "Value", Model.AipAppDisplayName);
                    displayName.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AipAppDisplayName = value));
                    displayName.CloseComponent();
                    displayName.OpenComponent<CopyToClipboard>(30);
                    displayName.AddComponentParameter(31, "Title", LocalizationHelper.Localize(this, "CopyToClipboard", null));
                    displayName.AddComponentParameter(32, "TextToCopy", Model.AipAppDisplayName);
                    displayName.CloseComponent();
                    displayName.CloseElement();
                });

                // Shown only after a fetch has returned Active; before that the field's initial
                // Missing value keeps the picker hidden, and its Items would still be null.
                if (_refreshTokenState == RefreshTokenState.Active)
                {
                    AddEditorWithLabel(body, 33, () => Model.AipLabelId, label =>
                    {
                        label.OpenComponent<Select2<Select2Group, string>>(36);
                        label.AddComponentParameter(37, "Items", _aipLabels);
                        label.AddComponentParameter(38, "PlaceHolder", LocalizationHelper.Localize(this, "Select PIP Label...", null));
                        label.AddComponentParameter(39, "SelectedValue", Model.AipLabelId);
                        label.AddComponentParameter(40, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AipLabelId = value));
                        label.CloseComponent();
                    });
                }
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds an editor with a label for the given field.
    /// </summary>
    private static void AddEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        // Uses sequence, sequence + 1 and sequence + 2, so a caller passing 21 must not use 22 or
        // 23 for anything else at that level.
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }
    
    /// <summary>
    /// On initialized.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // A failed fetch is shown as a toast instead of failing the component; _refreshTokenState
        // and _aipLabels keep whatever they held before the call that threw.
        try
        {
            await InitializeInternal();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        await base.OnInitializedAsync();
    }

    // This must be done on disable AIP, and during initialization
    private RefreshTokenState _refreshTokenState = RefreshTokenState.Missing;
    private async Task<RefreshTokenState> GetRefreshTokenState()
    {
        return await PolicyController.GetRefreshTokenState();
    }
    
    /// <summary>
    /// Initialize internal.
    /// </summary>
    private async Task InitializeInternal()
    {
        _refreshTokenState = await GetRefreshTokenState();

        // Labels are fetched only when AIP is enabled and the token is Active, the same condition
        // under which the picker renders; otherwise _aipLabels keeps its earlier contents.
        if (!Model.AipEnabled || _refreshTokenState != RefreshTokenState.Active)
        {
            return;
        }
        
        var labels = await PolicyController.GetSensitivityLabels(UserId);
        // Labels with a null ParentName fall into one group titled with an empty string. For
        // example, labels A and B under parent X and C with no parent give two groups, "X" holding
        // A and B and "" holding C, in order of first appearance.
        _aipLabels = labels
            .GroupBy(l => l.ParentName)
            .Select(l => new Select2Group
            {
                Text = l.Key ?? string.Empty,
                Items = l.Select(g => new Select2Item
                {
                    Id = g.Id,
                    Text = g.Name
                }).ToArray()
            })
            .ToArray();
    }

    /// <summary>
    /// On update refresh token.
    /// </summary>
    private async Task OnUpdateRefreshTokenInternal()
    {
        // The updating flag is set on the model even when no parent handler is attached, and it is
        // set before the parent callback runs.
        Model.AipRefreshTokenUpdating = true;
        if (OnUpdateRefreshToken.HasDelegate)
        {
            await OnUpdateRefreshToken.InvokeAsync();
        }
    }
}
