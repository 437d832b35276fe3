/*
 * Loads a user's RDS default settings from an injected policies controller, renders them as an
 * editable form and saves the edited model back when the form submits validly. The render tree is
 * built by hand: a tab strip is always emitted, then either a spinner while loading or a form
 * split into session, client and security panels. Every input reads its current value from Model
 * and writes changes back through a setter lambda, so Model is the one piece of state shared by
 * loading, rendering, editing and saving. Two helpers emit the repeated dropdown and checkbox
 * shapes, each using a run of consecutive sequence numbers starting at the one it is given.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds;

public class RdsDefaults : ControlBase<SettingsRdsDefaults>
{
    /// <summary>
    /// Supplies both the load and the save calls; being required, the component cannot be built
    /// without it.
    /// </summary>
    [Inject]
    public required IRdsPoliciesController RdsPoliciesController { get; set; }

    /// <summary>
    /// IsLoading is raised before any await, so a render during the base call or the fetch shows
    /// the spinner instead of a form over a Model that has not been fetched yet.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        await base.OnInitializedAsync();
        // The fetched object replaces Model outright; if this call throws, the next line is never
        // reached and IsLoading stays true, leaving only the tabs and spinner.
        Model = await RdsPoliciesController.GetRdsDefaultsSettings(UserId);

        IsLoading = false;
    }

    protected override async Task HandleSubmit()
    {
        // Model is replaced by whatever the controller returns, so the form then shows the saved
        // result rather than the local edits; IsLoading is left untouched, so no spinner appears
        // during saving.
        Model = await RdsPoliciesController.SaveRdsDefaultsSettings(UserId, Model);
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can diff frames between renders;
    /// the tab strip comes first so it stays visible even while loading.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RdsTabs>(0);
        builder.AddComponentParameter(1, "ActiveTab", Tabs.RdsDefaults);
        builder.AddComponentParameter(2, "UserId", UserId);
        builder.CloseComponent();

        if (IsLoading)
        {
            // 146 is the first number past the highest one used elsewhere, since the NLA checkbox
            // at 142 takes 142 through 145.
            builder.OpenComponent<Spinner>(146);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<FormBase<SettingsRdsDefaults>>(3);
        builder.AddComponentParameter(4, "Model", Model);
        builder.AddComponentParameter(5, "IsLoading", IsLoading);
        builder.AddComponentParameter(6, "UserId", UserId);
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext passed in by the form is ignored; BuildForm is used directly as the
        // fragment, so it reads Model rather than the context.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each panel's sequence number sits above every number used inside the one before it, for
    /// example session content runs up to 73 and the client panel opens at 75.
    /// </summary>
    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(9);
        builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize(this, "SessionSettings", null));
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildSessionSettings);
        builder.CloseComponent();

        builder.OpenComponent<Panel>(75);
        builder.AddComponentParameter(76, "Title", LocalizationHelper.Localize(this, "ClientSettings", null));
        builder.AddComponentParameter(77, "ChildContent", (RenderFragment)BuildClientSettings);
        builder.CloseComponent();

        builder.OpenComponent<Panel>(125);
        builder.AddComponentParameter(126, "Title", LocalizationHelper.Localize(this, "SecuritySettings", null));
        builder.AddComponentParameter(127, "ChildContent", (RenderFragment)BuildSecuritySettings);
        builder.CloseComponent();
    }

    private void BuildSessionSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(12);
        builder.AddComponentParameter(13, "ThinLayout", true);
        builder.AddComponentParameter(14, "Class", "mb-2");
        builder.AddComponentParameter(15, "Header", (RenderFragment)(header =>
            header.AddContent(16, LocalizationHelper.Localize(this, "SessionServerTimeout", null))));
        builder.AddComponentParameter(17, "Body", (RenderFragment)(body =>
        {
            // Each dropdown takes six numbers, from the given one up to five more, so 18, 25 and
            // 32 never overlap: 18 through 23, then 25 through 30, then 32 through 37.
            AddEnumDropdown(body, 18, () => Model.DisconnectedSessionLimit, Model.DisconnectedSessionLimit, value => Model.DisconnectedSessionLimit = value);
            AddEnumDropdown(body, 25, () => Model.ActiveSessionLimit, Model.ActiveSessionLimit, value => Model.ActiveSessionLimit = value);
            AddEnumDropdown(body, 32, () => Model.IdleSessionLimit, Model.IdleSessionLimit, value => Model.IdleSessionLimit = value);
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(39);
        builder.AddComponentParameter(40, "ThinLayout", true);
        builder.AddComponentParameter(41, "Class", "mb-2");
        builder.AddComponentParameter(42, "Header", (RenderFragment)(header =>
            header.AddContent(43, LocalizationHelper.Localize(this, "SessionLimit", null))));
        builder.AddComponentParameter(44, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<FormGroup>(45);
            body.AddComponentParameter(46, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<RadioEnum<BrokenConnectionActionValuesUi>>(47);
                group.AddComponentParameter(48, "Inline", false);
                group.AddComponentParameter(49, "ItemClass", "mb-1");
                group.AddComponentParameter(50, "SelectedItem", Model.BrokenConnectionAction);
                group.AddComponentParameter(51, "SelectedItemChanged",
                    EventCallback.Factory.Create<BrokenConnectionActionValuesUi>(this, value => Model.BrokenConnectionAction = value));
                // The fragment is called with an enum value and renders a reconnection checkbox
                // for it, but that checkbox is Visible only when the value passed in is
                // Disconnect.
                group.AddComponentParameter(52, "ItemsContent", (RenderFragment<BrokenConnectionActionValuesUi>)(selectedAction => item =>
                {
                    item.OpenComponent<CheckBoxFor<bool>>(53);
                    // For names the bound property for the checkbox, while Value and ValueChanged
                    // below carry the actual reading and writing.
                    item.AddComponentParameter(54, "For", (Expression<Func<bool>>)(() => Model.AutomaticReconnectionEnabled));
                    item.AddComponentParameter(55, "Visible", selectedAction == BrokenConnectionActionValuesUi.Disconnect);
                    item.AddComponentParameter(56, "Class", "my-2 ml-4");
                    item.AddComponentParameter(57, "Value", Model.AutomaticReconnectionEnabled);
                    item.AddComponentParameter(58, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => Model.AutomaticReconnectionEnabled = value));
                    item.CloseComponent();
                }));
                group.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        // Unlike the two collapsed panels above, this one sets no mb-2 class.
        builder.OpenComponent<CollapsedPanel>(60);
        builder.AddComponentParameter(61, "ThinLayout", true);
        builder.AddComponentParameter(62, "Header", (RenderFragment)(header =>
            header.AddContent(63, LocalizationHelper.Localize(this, "TemporaryFolderSettings", null))));
        builder.AddComponentParameter(64, "Body", (RenderFragment)(body =>
        {
            // A checkbox takes four numbers, so 65 through 68 and 70 through 73 stay apart.
            AddCheckBox(body, 65, () => Model.TemporaryFoldersDeletedOnExit, Model.TemporaryFoldersDeletedOnExit, value => Model.TemporaryFoldersDeletedOnExit = value);
            AddCheckBox(body, 70, () => Model.TemporaryFoldersPerSession, Model.TemporaryFoldersPerSession, value => Model.TemporaryFoldersPerSession = value);
        }));
        builder.CloseComponent();
    }

    private void BuildClientSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(78);
        builder.AddComponentParameter(79, "ThinLayout", true);
        builder.AddComponentParameter(80, "Class", "mb-2");
        builder.AddComponentParameter(81, "Header", (RenderFragment)(header =>
            header.AddContent(82, LocalizationHelper.Localize(this, "EnableRedirection", null))));
        builder.AddComponentParameter(83, "Body", (RenderFragment)(body =>
        {
            // LocalizedString turns each enum value into display text through LocalizationHelper,
            // and the whole selection is read from and written back to the single
            // RedirectionOptions property.
            body.OpenComponent<CheckBoxEnum<ClientDeviceRedirectionOptionValuesUi>>(84);
            body.AddComponentParameter(85, "ItemClass", "d-block");
            body.AddComponentParameter(86, "LocalizedString", new Func<ClientDeviceRedirectionOptionValuesUi, string>(x => LocalizationHelper.Localize(x, null)));
            body.AddComponentParameter(87, "Value", Model.RedirectionOptions);
            body.AddComponentParameter(88, "ValueChanged",
                EventCallback.Factory.Create<ClientDeviceRedirectionOptionValuesUi>(this, value => Model.RedirectionOptions = value));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(90);
        builder.AddComponentParameter(91, "ThinLayout", true);
        builder.AddComponentParameter(92, "Class", "mb-2");
        builder.AddComponentParameter(93, "Header", (RenderFragment)(header =>
            header.AddContent(94, LocalizationHelper.Localize(this, "Printers", null))));
        builder.AddComponentParameter(95, "Body", (RenderFragment)(body =>
        {
            AddCheckBox(body, 96, () => Model.ClientPrinterRedirected, Model.ClientPrinterRedirected, value => Model.ClientPrinterRedirected = value);

            // Both dependent printer checkboxes are disabled unless reconnection and printer
            // redirection are both on; for example reconnection on with redirection off gives
            // true. This is recomputed on each render, so ticking either box re-enables them once
            // the callback's re-render runs.
            var printerOptionsDisabled = !Model.AutomaticReconnectionEnabled || !Model.ClientPrinterRedirected;

            body.OpenComponent<CheckBoxFor<bool>>(101);
            body.AddComponentParameter(102, "For", (Expression<Func<bool>>)(() => Model.ClientPrinterAsDefault));
            body.AddComponentParameter(103, "Disabled", printerOptionsDisabled);
            body.AddComponentParameter(104, "Value", Model.ClientPrinterAsDefault);
            body.AddComponentParameter(105, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.ClientPrinterAsDefault = value));
            body.CloseComponent();

            body.OpenComponent<CheckBoxFor<bool>>(107);
            body.AddComponentParameter(108, "For", (Expression<Func<bool>>)(() => Model.EasyPrintDriverEnabled));
            body.AddComponentParameter(109, "Disabled", printerOptionsDisabled);
            body.AddComponentParameter(110, "Value", Model.EasyPrintDriverEnabled);
            body.AddComponentParameter(111, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.EasyPrintDriverEnabled = value));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(113);
        builder.AddComponentParameter(114, "ThinLayout", true);
        builder.AddComponentParameter(115, "Header", (RenderFragment)(header =>
            header.AddContent(116, LocalizationHelper.Localize(this, "Monitors", null))));
        builder.AddComponentParameter(117, "Body", (RenderFragment)(body =>
        {
            // The monitor count goes to a plain integer input; no range is applied here, so any
            // limit must come from the wrapper, the input or validation on Model.
            body.OpenComponent<EditorWithLabelFor<int>>(118);
            body.AddComponentParameter(119, "For", (Expression<Func<int>>)(() => Model.MaxRedirectedMonitors));
            body.AddComponentParameter(120, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<NumberInput<int>>(121);
                editor.AddComponentParameter(122, "Value", Model.MaxRedirectedMonitors);
                editor.AddComponentParameter(123, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => Model.MaxRedirectedMonitors = value));
                editor.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// These three editors sit straight in the panel with no collapsed sub-panels, using 128
    /// through 133, 135 through 140 and 142 through 145.
    /// </summary>
    private void BuildSecuritySettings(RenderTreeBuilder builder)
    {
        AddEnumDropdown(builder, 128, () => Model.SecurityLayer, Model.SecurityLayer, value => Model.SecurityLayer = value);
        AddEnumDropdown(builder, 135, () => Model.EncryptionLevel, Model.EncryptionLevel, value => Model.EncryptionLevel = value);
        AddCheckBox(builder, 142, () => Model.AuthenticateUsingNla, Model.AuthenticateUsingNla, value => Model.AuthenticateUsingNla = value);
    }

    /// <summary>
    /// Emits a labeled dropdown for a nullable enum property, using sequence through sequence plus
    /// five, so callers must leave six numbers free. The value is captured when this is called, so
    /// the dropdown shows Model as of the current render until a re-render passes a new one.
    /// </summary>
    private void AddEnumDropdown<TEnum>(RenderTreeBuilder builder, int sequence, Expression<Func<TEnum?>> field, TEnum? value, Action<TEnum?> setValue)
        where TEnum : struct, Enum
    {
        builder.OpenComponent<EditorWithLabelFor<TEnum?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownEnum<TEnum>>(sequence + 3);
            editor.AddComponentParameter(sequence + 4, "Value", value);
            // Creating the callback with this as receiver makes the framework re-render this
            // component after setValue runs, which is how the new value reaches the next render's
            // captured arguments.
            editor.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits a checkbox bound to one boolean property and uses sequence through sequence plus
    /// three, so callers must leave four numbers free.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        // As with the dropdown, the receiver triggers a re-render of this component after the
        // setter runs, which also refreshes derived flags such as the printer-options state.
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }
}
