/*
 * Renders the panel for OMS workspace event-log options of an Azure CSP policy. Two switches edit
 * boolean Model properties directly. When watch-list syncing is on, a tenant picker and a
 * workspace id input also appear. The picker's tenants are loaded once at initialization for the
 * UserId parameter. Toggling a switch re-renders this component, which adds or removes the
 * conditional fields.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;

using System.Linq.Expressions;
using global::TalleRex.Core.WebPortal.Components.FormControls;
using global::TalleRex.Core.WebPortal.Components.FormControls.Select2;
using Controllers.Settings.Policies.Azure;
using Dto.Common;
using Dto.Settings.Policies.Azure;
using Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using global::TalleRex.Core.WebPortal.Shared.Helpers;

public class OmsWorkspacePolicyEditor : ComponentBase
{
    #region Parameters

    [Parameter]
    public AzureCspPolicyUi Model { get; set; }
    [Parameter]
    public EventCallback<AzureCspPolicyUi> ModelChanged { get; set; }
    [Parameter]
    public int UserId { get; set; }
    #endregion

    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    IAzureCspPolicyController AzureCspPolicyController { get; set; }
    /// <summary>
    /// Null until the tenant list has loaded. The Select2 picker receives null if it renders before
    /// then, or if the load fails.
    /// </summary>
    private Select2Item[] _watchListTenants;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", true);
        builder.AddComponentParameter(2, "BodyClass", "w-card-body ml-auto mr-auto");
        builder.AddAttribute(3, "Header", (RenderFragment)(header => header.AddContent(4, LocalizationHelper.Localize(this, "OMS Workspace Windows Event Logs"))));
        builder.AddAttribute(5, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // A switch uses four sequence numbers (9–12) on top of the editor's three (6–8), so the
        // next markup starts at 13.
        AddEditor<EditorWithLabelFor<bool>, bool>(builder, 6, () => Model.AzureDeviceLogAnalyticsEnabled,
            BuildSwitch(9, () => Model.AzureDeviceLogAnalyticsEnabled, value => Model.AzureDeviceLogAnalyticsEnabled = value));
        builder.AddMarkupContent(13, "\r\n    ");
        AddEditor<EditorWithLabelFor<bool>, bool>(builder, 14, () => Model.AzureSyncSentinelWatchLists,
            BuildSwitch(17, () => Model.AzureSyncSentinelWatchLists, value => Model.AzureSyncSentinelWatchLists = value));
        // The frames numbered 21–35 exist only while syncing is on. Their fixed numbers let the
        // diff insert or drop them cleanly when the switch changes.
        if (Model.AzureSyncSentinelWatchLists)
        {
            // The tenant field uses the validator editor rather than the label editor, and the
            // picker allows one selected value.
            AddEditor<EditorWithValidatiorFor<string>, string>(builder, 21, () => Model.AzureSyncSentinelWatchListsTenantsSelectedValue, content =>
            {
                content.OpenComponent<Select2<Select2Item, string>>(24);
                content.AddComponentParameter(25, "Items", _watchListTenants);
                content.AddComponentParameter(26, "Multiple", false);
                content.AddComponentParameter(27, "SelectedValue", Model.AzureSyncSentinelWatchListsTenantsSelectedValue);
                content.AddComponentParameter(28, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AzureSyncSentinelWatchListsTenantsSelectedValue = value));
                content.CloseComponent();
            });
            builder.AddMarkupContent(29, "\r\n        ");
            AddEditor<EditorWithLabelFor<string>, string>(builder, 30, () => Model.AzureSyncSentinelWatchListsWorkspaceId, content =>
            {
                content.OpenComponent<TextInput<string>>(33);
                content.AddComponentParameter(34, "Value", Model.AzureSyncSentinelWatchListsWorkspaceId);
                content.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AzureSyncSentinelWatchListsWorkspaceId = value));
                content.CloseComponent();
            });
        }
    }

    /// <summary>
    /// Same three-number layout as a label editor, but the caller chooses the editor component
    /// type, for example label versus validator.
    /// </summary>
    private static void AddEditor<TEditor, TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
        where TEditor : IComponent
    {
        builder.OpenComponent<TEditor>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddAttribute(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// The callback is created with this component as receiver, so changing a switch re-renders the
    /// panel and re-evaluates the condition that shows the watch-list fields.
    /// </summary>
    private RenderFragment BuildSwitch(int sequence, Func<bool> getValue, Action<bool> setValue) => builder =>
    {
        builder.OpenComponent<CheckBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "IsSwitch", true);
        builder.AddComponentParameter(sequence + 2, "Checked", getValue());
        builder.AddComponentParameter(sequence + 3, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    };

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Uses the UserId parameter as given; a zero or unset id is passed through unchanged.
            var providers = await AzureCspPolicyController.GetWatchListTenants(UserId);
            // Materialized with ToArray, so the picker enumerates a fixed list rather than
            // re-running the projection.
            _watchListTenants = providers.Select(x => new Select2Item(x.Value, x.Text)).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        await base.OnInitializedAsync();
    }
}
