/*
 * Renders a collapsible panel of Microsoft Online service settings for an Azure CSP policy, built
 * by hand through the render tree instead of markup. Four text inputs and a dropdown write
 * directly into properties of the bound Model. The dropdown lists services fetched once during
 * initialization for the current user's effective id. A button sends the selected service id to
 * the controller for a test. Load and test failures are shown as error toasts rather than thrown.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;

using System.Linq.Expressions;
using global::TalleRex.Core.WebPortal.Components.FormControls;
using global::TalleRex.Core.WebPortal.Components.FormControls.Button;
using global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using global::TalleRex.Core.WebPortal.Components.Helpers;
using Controllers.Settings.Policies.Azure;
using Dto.Common;
using Dto.Settings.Policies.Azure;
using Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using global::TalleRex.Core.WebPortal.Shared.Helpers;
using Services;

public class MsolServicePolicyEditor : ComponentBase
{
    #region Parameters
    [Parameter]
    public AzureCspPolicyUi Model { get; set; }
    [Parameter]
    public EventCallback<AzureCspPolicyUi> ModelChanged { get; set; }
    #endregion
    [Inject]
    private AuthStateProvider Auth { get; set; }
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    IAzureCspPolicyController AzureCspPolicyController { get; set; }
    /// <summary>
    /// Stays null until OnInitializedAsync assigns it. It holds a deferred LINQ projection, so the
    /// dropdown re-runs the int.Parse mapping each time it enumerates the items.
    /// </summary>
    private IEnumerable<DropdownItem<int>> _msolServices;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the diff algorithm can match frames across
        // renders. The Body fragment keeps counting from 6 rather than restarting.
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", true);
        builder.AddComponentParameter(2, "BodyClass", "w-card-body ml-auto mr-auto");
        builder.AddAttribute(3, "Header", (RenderFragment)(header => header.AddContent(4, LocalizationHelper.Localize(this, "Microsoft Online Service Properties"))));
        builder.AddAttribute(5, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // Each label editor takes three numbers and each text input another three. For example,
        // the editor at 6 uses 6–8 and the input at 9 uses 9–11, so the next markup call starts at
        // 12.
        AddEditorWithLabel(builder, 6, () => Model.MsolDefaultDomain,
            BuildTextInput(9, () => Model.MsolDefaultDomain, value => Model.MsolDefaultDomain = value));
        builder.AddMarkupContent(12, "\r\n        ");
        AddEditorWithLabel(builder, 13, () => Model.PartnerUserName,
            BuildTextInput(16, () => Model.PartnerUserName, value => Model.PartnerUserName = value));
        builder.AddMarkupContent(19, "\r\n        ");
        AddEditorWithLabel(builder, 20, () => Model.AzureCurrency,
            BuildTextInput(23, () => Model.AzureCurrency, value => Model.AzureCurrency = value));
        builder.AddMarkupContent(26, "\r\n        ");
        AddEditorWithLabel(builder, 27, () => Model.AzureRegion,
            BuildTextInput(30, () => Model.AzureRegion, value => Model.AzureRegion = value));
        builder.AddMarkupContent(33, "\r\n    ");
        // Gets the same three-number editor block as the text fields (34–36), so the inline
        // dropdown content begins at 37.
        AddEditorWithLabel(builder, 34, () => Model.DefaultMsolServiceId, content =>
        {
            content.OpenComponent<Dropdown<int>>(37);
            content.AddComponentParameter(38, "Items", _msolServices);
            content.AddComponentParameter(39, "SelectedKey", Model.DefaultMsolServiceId);
            content.AddComponentParameter(40, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => Model.DefaultMsolServiceId = value));
            content.CloseComponent();
        });
        builder.AddMarkupContent(41, "\r\n    ");
        builder.OpenComponent<Button>(42);
        builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create(this, TestMsolService));
        builder.AddComponentParameter(44, "IconClass", IconsHelper.Class(IconUi.Check));
        builder.AddComponentParameter(45, "Type", ButtonType.Primary);
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(content => content.AddContent(47, LocalizationHelper.Localize(this, "Test Service"))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence, sequence + 1 and sequence + 2, so callers must leave a gap of three before
    /// their next number. The For expression identifies which Model property the label describes.
    /// </summary>
    private static void AddEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddAttribute(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that reads the value only when rendered, so each render shows the current
    /// Model value. The setter writes straight into the Model.
    /// </summary>
    private RenderFragment BuildTextInput(int sequence, Func<string> getValue, Action<string> setValue) => builder =>
    {
        builder.OpenComponent<TextInput<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", getValue());
        builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    };

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var user = await Auth.GetCurrentUser();
            // Reading .Value throws if EffectiveUserId has no value. That exception ends the load
            // and is reported by the catch below.
            var providers = await AzureCspPolicyController.GetMsolServices(user.EffectiveUserId.Value);
            // Each service's string Value must parse as an int to become a dropdown key. Otherwise
            // enumeration throws a FormatException.
            _msolServices = providers.Select(x => new DropdownItem<int> { Key = int.Parse(x.Value), Label = x.Text });
            // A zero id means no service has been chosen, so the first returned service becomes
            // the default. An empty list makes First() throw, which the catch turns into a toast.
            if (Model.DefaultMsolServiceId == 0) Model.DefaultMsolServiceId = int.Parse(providers.First().Value);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    private async Task TestMsolService()
    {
        try
        {
            // Tests whichever id the dropdown currently holds, including an unsaved selection.
            await AzureCspPolicyController.TestMsolService(Model.DefaultMsolServiceId);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Settings successfully tested."));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
