/*
 * Loads a collection's server settings from the injected controller, using the ids taken from the
 * query string, shows them as a form and sends them back when a valid submit happens. The markup
 * is built by hand: BuildRenderTree wraps everything in the shared Edit shell, which receives the
 * ids, the model and the submit callback. Its child content shows a spinner until loading ends,
 * then four collapsible groups of panels. Every input reads its value from Model and writes
 * changes back through a setter lambda, so Model is the one piece of shared state. After a save it
 * is replaced by a fresh load. The flags enum for device redirection is edited as a set of
 * checkboxes through expression helpers.
 */
using System.Linq.Expressions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Helpers;
using ExpressionHelper = TalleRex.Core.WebPortal.Shared.Helpers.ExpressionHelper;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Authorize]
[Route("/organizations/organization/rds/collections/edit/server-settings")]
[Layout(typeof(MainLayout))]
public class ServerSettingsTab : ComponentBase
{
    [Inject]
    protected IRdsSettingsController Controller { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "collectionId")]
    public int CollectionId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    /// <summary>
    /// Starts true so that any render happening before the awaited load finishes shows the spinner
    /// rather than the placeholder model.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Each value is both the dropdown value and part of a localization key, so 30 becomes
    /// Label_DD_SessionLimit30. Adding a value here needs a matching resource entry.
    /// </summary>
    private static IEnumerable<int> SessionLimitValues => [ 0, 1, 5, 10, 15, 30, 60, 120, 180, 360, 480, 720, 960, 1080, 1440, 2880, 4320, 5760, 7200 ];

    /// <summary>
    /// Rebuilt on every access, so each render creates a new item array with freshly localized
    /// labels.
    /// </summary>
    private DropdownSelectorItem<int>[] SessionLimits => SessionLimitValues.Select(x => new DropdownSelectorItem<int>(x, LocalizationHelper.Localize<ServerSettingsTab>(this, $"Label_DD_SessionLimit{x}"))).ToArray();

    /// <summary>
    /// LoadData replaces the whole instance. Lambdas that read Model through this property
    /// therefore see the current instance when they run, not the one present when they were
    /// created.
    /// </summary>
    private RdsCollectionSettingsUi Model { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        await LoadData();
        // Not reached if LoadData throws, because the exception leaves OnInitializedAsync and the
        // flag stays true.
        _isLoading = false;

        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        // Only OrgItemId and CollectionId identify the collection here. PackageId and AccountId
        // are passed on to the Edit shell and not used for loading.
        Model = await Controller.GetCollectionServerSettings(OrgItemId, CollectionId);
    }

    private async Task DoSubmit()
    {
        try
        {
            // The spinner is disposed when the try block exits. On failure that happens before the
            // catch runs, so the error toast never appears under a spinner.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await Controller.UpdateCollectionServerSettings(Model);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<ServerSettingsTab>(this, "Message_SaveCollectionSettingsSuccess"));

            // Reloads after saving so the form shows what the server stored rather than what was
            // typed.
            await LoadData();
        }
        catch (Exception ex)
        {
            // Catches failures from the save, the success toast or the reload. If the save itself
            // fails, LoadData is not reached and Model keeps the user's edits.
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<ServerSettingsTab>(this, "Message_SaveCollectionSettingsFailed"));
        }
    }

    private bool FlagIsChecked<T>(Expression<Func<T>> forExpr, T key) where T : struct, Enum
    {
        // Reads the current property value through the expression and tests the bit for key.
        return ExpressionHelper.GetExpressionPropertyValue(forExpr).HasFlag((Enum) key);
    }

    private void OnFlagCheckedChanged<T>(Expression<Func<T>> forExpr, T key, bool isChecked) where T : struct, Enum
    {
        var prop = ExpressionHelper.GetExpressionTargetProperty(forExpr);
        var obj = ExpressionHelper.GetExpressionTargetObject(forExpr);

        var currentValue = Convert.ToInt32(ExpressionHelper.GetExpressionPropertyValue(forExpr));
        var flagValue = Convert.ToInt32(key);

        // Arithmetic stands in for a bitwise set or clear. For example, current 5 with flag 2
        // checked gives 7, and unchecking flag 4 from 5 gives 1. This matches a bitwise result as
        // long as the bit is clear before a check and set before an uncheck, which holds while
        // each checkbox mirrors FlagIsChecked.
        var newValue = isChecked ? currentValue + flagValue : currentValue - flagValue;

        // Enum.Parse accepts the decimal string, so combinations that have no named member still
        // parse. The value is written by reflection onto the object the expression targets.
        prop.SetValue(obj, Enum.Parse<T>(newValue.ToString()));

        // Requests a render so the checkboxes show the updated flag value.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literal constants so that diffing stays stable between renders.
        // OnValidSubmit means DoSubmit runs only after the Edit form's validation passes.
        builder.OpenComponent<Edit<RdsCollectionSettingsUi>>(0);
        builder.AddComponentParameter(1, "AccountId", AccountId);
        builder.AddComponentParameter(2, "CollectionId", CollectionId);
        builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "ActiveTab", EditTab.ServerSettings);
        builder.AddComponentParameter(6, "ShowSaveButton", true);
        builder.AddComponentParameter(7, "Model", Model);
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, DoSubmit));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderTabContent);
        builder.CloseComponent();
    }

    private void RenderTabContent(RenderTreeBuilder builder)
    {
        // The spinner branch uses sequences 0 to 3 and the content uses 4 and up, so the two
        // branches never reuse a number for different frames.
        if (_isLoading)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "srs-spinner");
            builder.OpenComponent<Spinner>(2);
            builder.AddComponentParameter(3, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "rds-server-settings-tab");
        // Each group gets its own sequence and is wrapped in a region by RenderGroup, so numbering
        // inside every group can restart at 0.
        RenderGroup(builder, 6, "Section_SessionSettings", RenderSessionSettings);
        RenderGroup(builder, 7, "Section_ClientSettings", RenderClientSettings);
        RenderGroup(builder, 8, "Section_SecuritySettings", RenderSecuritySettings);
        RenderGroup(builder, 9, "Section_Duo", RenderDuoSettings);
        builder.CloseElement();
    }

    private void RenderGroup(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", true);
        builder.AddComponentParameter(2, "Class", "srs-group");
        // The header fragment captures titleKey and localizes it each time the panel renders its
        // header.
        builder.AddComponentParameter(3, "Header", (RenderFragment)(header =>
        {
            header.OpenElement(0, "span");
            header.AddAttribute(1, "class", "srs-group-title");
            header.AddContent(2, LocalizationHelper.Localize<ServerSettingsTab>(this, titleKey));
            header.CloseElement();
        }));
        builder.AddComponentParameter(4, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderPanel(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "srs-panel");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "srs-panel-title");
        builder.AddContent(4, LocalizationHelper.Localize<ServerSettingsTab>(this, titleKey));
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "srs-panel-body");
        // Passing a RenderFragment to AddContent renders the caller's panel content inline inside
        // the body div.
        builder.AddContent(7, content);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderSessionSettings(RenderTreeBuilder builder)
    {
        RenderPanel(builder, 0, "Section_Session_Limits", panel =>
        {
            // Each call names the same property three ways: as an expression for the label
            // wrapper, as the current value, and as a setter for changes.
            RenderDropdownFor(panel, 0, () => Model.DisconnectedSessionLimitMin, SessionLimits, Model.DisconnectedSessionLimitMin, value => Model.DisconnectedSessionLimitMin = value);
            RenderDropdownFor(panel, 1, () => Model.ActiveSessionLimitMin, SessionLimits, Model.ActiveSessionLimitMin, value => Model.ActiveSessionLimitMin = value);
            RenderDropdownFor(panel, 2, () => Model.IdleSessionLimitMin, SessionLimits, Model.IdleSessionLimitMin, value => Model.IdleSessionLimitMin = value);
        });

        RenderPanel(builder, 1, "Section_Session_LimitAction", panel =>
        {
            panel.OpenComponent<RadioEnum<BrokenConnectionActionValuesUi>>(0);
            panel.AddComponentParameter(1, "Class", "mb-2");
            panel.AddComponentParameter(2, "Inline", false);
            panel.AddComponentParameter(3, "SelectedItem", Model.BrokenConnectionAction);
            panel.AddComponentParameter(4, "SelectedItemChanged", EventCallback.Factory.Create<BrokenConnectionActionValuesUi>(this, value => Model.BrokenConnectionAction = value));
            panel.CloseComponent();

            // The reconnection checkbox appears only for the Disconnect action. When it is hidden,
            // its value stays in Model and is still submitted.
            if (Model.BrokenConnectionAction == BrokenConnectionActionValuesUi.Disconnect)
            {
                // Sequence 5 follows the 0 to 4 used by the radio component in the same fragment.
                RenderCheckBoxFor(panel, 5, () => Model.AutomaticReconnectionEnabled, Model.AutomaticReconnectionEnabled, value => Model.AutomaticReconnectionEnabled = value);
            }
        });

        RenderPanel(builder, 2, "Section_Session_TempFolder", panel =>
        {
            RenderCheckBoxFor(panel, 0, () => Model.TemporaryFoldersDeletedOnExit, Model.TemporaryFoldersDeletedOnExit, value => Model.TemporaryFoldersDeletedOnExit = value);
            RenderCheckBoxFor(panel, 1, () => Model.TemporaryFoldersPerSession, Model.TemporaryFoldersPerSession, value => Model.TemporaryFoldersPerSession = value);
        });
    }

    private void RenderClientSettings(RenderTreeBuilder builder)
    {
        RenderPanel(builder, 0, "Section_Client_Redirects", panel =>
        {
            // None and All are left out, and each remaining member of the enum becomes its own
            // checkbox.
            panel.AddContent(0, RenderEnumSelection(() => Model.ClientDeviceRedirectionOptions, new[] { ClientDeviceRedirectionOptionValuesUi.None, ClientDeviceRedirectionOptionValuesUi.All }));
        });

        RenderPanel(builder, 1, "Section_Client_Printers", panel =>
        {
            RenderCheckBoxFor(panel, 0, () => Model.ClientPrinterRedirected, Model.ClientPrinterRedirected, value => Model.ClientPrinterRedirected = value);
            // Both dependent printer options are disabled while redirection is off, but they keep
            // their stored values.
            RenderCheckBoxFor(panel, 1, () => Model.ClientPrinterAsDefault, Model.ClientPrinterAsDefault, value => Model.ClientPrinterAsDefault = value, !Model.ClientPrinterRedirected);
            RenderCheckBoxFor(panel, 2, () => Model.RDEasyPrintDriverEnabled, Model.RDEasyPrintDriverEnabled, value => Model.RDEasyPrintDriverEnabled = value, !Model.ClientPrinterRedirected);
        });

        RenderPanel(builder, 2, "Section_Client_Monitors", panel =>
        {
            panel.OpenComponent<EditorWithLabelFor<int>>(0);
            panel.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.MaxRedirectedMonitors));
            panel.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<NumberInput<int>>(0);
                // Min 0 keeps the input from offering negative monitor counts.
                editor.AddComponentParameter(1, "Min", 0);
                editor.AddComponentParameter(2, "Value", Model.MaxRedirectedMonitors);
                editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.MaxRedirectedMonitors = value));
                editor.CloseComponent();
            }));
            panel.CloseComponent();
        });
    }

    private void RenderSecuritySettings(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "srs-flat-body");
        // EnumItems offers every member of the enum, with no exclusions.
        RenderDropdownFor(builder, 2, () => Model.SecurityLayer, EnumItems<SecurityLayerValuesUi>(), Model.SecurityLayer, value => Model.SecurityLayer = value);
        RenderDropdownFor(builder, 3, () => Model.EncryptionLevel, EnumItems<EncryptionLevelUi>(), Model.EncryptionLevel, value => Model.EncryptionLevel = value);
        RenderCheckBoxFor(builder, 4, () => Model.AuthenticateUsingNLA, Model.AuthenticateUsingNLA, value => Model.AuthenticateUsingNLA = value);
        builder.CloseElement();
    }

    private void RenderDuoSettings(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "srs-flat-body");
        // The first checkbox is disabled when the installed indicator is None. The read-only
        // checkbox after it is checked only for All, so any other value shows unchecked.
        RenderCheckBoxFor(builder, 2, () => Model.DuoSecurity, Model.DuoSecurity, value => Model.DuoSecurity = value, Model.DuoInstalled == DuoInstalledTypeUi.None);
        builder.OpenComponent<CheckBox>(3);
        // The literal text itself is passed as the localization key.
        builder.AddComponentParameter(4, "Label", LocalizationHelper.Localize<ServerSettingsTab>(this, "Duo installed on all RDS servers"));
        builder.AddComponentParameter(5, "Checked", Model.DuoInstalled == DuoInstalledTypeUi.All);
        builder.AddComponentParameter(6, "Disabled", true);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private static DropdownSelectorItem<T>[] EnumItems<T>() where T : struct, Enum
    {
        // Each enum value is localized from the value itself, with no key prefix.
        return Enum.GetValues<T>().Select(x => new DropdownSelectorItem<T>(x, LocalizationHelper.Localize(x))).ToArray();
    }

    private void RenderDropdownFor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> forExpr, IReadOnlyList<DropdownSelectorItem<T>> items, T value, Action<T> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<T>>(0);
        builder.AddComponentParameter(1, "For", forExpr);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownSelector<T>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            editor.AddComponentParameter(2, "Items", items);
            editor.AddComponentParameter(3, "SelectedValue", value);
            // The event callback's value type is inferred from setValue, so the dropdown reports
            // values of type T.
            editor.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create(this, setValue));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderCheckBoxFor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> forExpr, bool value, Action<bool> setValue, bool? disabled = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", forExpr);
        // Disabled is added only when a value is given. Otherwise the CheckBoxFor component's own
        // default applies.
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(2, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    [Inject]
    private IconsService I { get; set; } = null!;

    private RenderFragment RenderEnumSelection<T>(Expression<Func<T>> forExpr, T[] except) where T : struct, Enum
    {
        return builder =>
        {
            // The enum type comes from the expression's target and its values are cast to T. Each
            // loop iteration gets its own option variable, so every callback keeps the flag it was
            // made for.
            foreach (var option in Enum.GetValues(ExpressionHelper.GetExpressionTargetType(forExpr)).Cast<T>().Except(except))
            {
                // Every FormGroup uses sequence 0 with no key, so on re-render the rows are
                // matched by their position in the loop.
                builder.OpenComponent<FormGroup>(0);
                builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<CheckBox>(0);
                    group.AddComponentParameter(1, "Label", LocalizationHelper.Localize(option));
                    group.AddComponentParameter(2, "Checked", FlagIsChecked(forExpr, option));
                    group.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, val => OnFlagCheckedChanged(forExpr, option, val)));
                    group.AddComponentParameter(4, "Class", "mr-3");
                    group.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };
    }
}
