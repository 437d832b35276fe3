/*
 * Renders an edit form for a Microsoft 365 app configuration by building the Blazor render tree in
 * code rather than markup. BuildRenderTree lays out four dropdowns, a text input, three option
 * checkboxes and a block of excluded-app checkboxes. Each control is bound to one property of the
 * Config object through a "For" expression plus a value/changed-callback pair. The two private
 * helpers each consume a fixed run of sequence numbers, so the numbers chosen at each call site
 * must leave room for them.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices.IntuneApps;

public class IntuneMicrosoft365AppConfig : ComponentBase
{
    /// <summary>
    /// Option arrays are built once per component instance, so every re-render hands the same
    /// arrays to the dropdowns.
    /// </summary>
    private readonly DropdownItem<OfficeSuiteUpdateChannelUi>[] _updateChannels = EnumExtensions.GetDropdownItems<OfficeSuiteUpdateChannelUi>();
    private readonly DropdownItem<OfficePlatformArchitectureUi>[] _architectures = EnumExtensions.GetDropdownItems<OfficePlatformArchitectureUi>();

    /// <summary>
    /// Unlike the other dropdowns, this one lists only the two explicitly named file formats rather
    /// than every enum value.
    /// </summary>
    private readonly DropdownItem<OfficeSuiteDefaultFileFormatUi>[] _fileFormats =
        EnumExtensions.GetDropdownItems([
            OfficeSuiteDefaultFileFormatUi.Office_open_XML_format,
            OfficeSuiteDefaultFileFormatUi.Office_openDocument_format
        ]);
    private readonly DropdownItem<InstallProgressDisplayLevelUi>[] _displayLevels = EnumExtensions.GetDropdownItems<InstallProgressDisplayLevelUi>();

    /// <summary>
    /// Edited in place: every changed-callback writes straight into this object's properties.
    /// Rendering reads Config.ExcludedApps members, so that object must be non-null when the
    /// component renders.
    /// </summary>
    [Parameter, EditorRequired]
    public IntuneMicrosoft365AppConfigUi Config { get; set; } = new();

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Only affects the architecture dropdown, which becomes read-only when editing an existing
    /// configuration.
    /// </summary>
    [Parameter]
    public bool IsEdit { get; set; }

    /// <summary>
    /// Sequence numbers are hard-coded and strictly increasing so Blazor's diffing can match frames
    /// between renders. Each AddSelectEditor call uses its start through start+7, so the following
    /// markup takes start+8 (0..7, then 8). Each AddCheckBox call uses start through start+4, so
    /// the following markup takes start+5 (44..48, then 49).
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        #region snippet_release_channel
        AddSelectEditor(builder, 0, () => Config.UpdateChannel, _updateChannels, Disabled, Config.UpdateChannel, value => Config.UpdateChannel = value);
        builder.AddMarkupContent(8, "\r\n");
        #endregion
        #region snippet_architecture
        // Disabled if either flag is set, e.g. Disabled false and IsEdit true still locks this
        // field.
        AddSelectEditor(builder, 9, () => Config.OfficePlatformArchitecture, _architectures, Disabled || IsEdit, Config.OfficePlatformArchitecture, value => Config.OfficePlatformArchitecture = value);
        builder.AddMarkupContent(17, "\r\n");
        #endregion
        #region snippet_default_file_format
        AddSelectEditor(builder, 18, () => Config.OfficeSuiteAppDefaultFileFormat, _fileFormats, Disabled, Config.OfficeSuiteAppDefaultFileFormat, value => Config.OfficeSuiteAppDefaultFileFormat = value);
        builder.AddMarkupContent(26, "\r\n");
        #endregion
        #region snippet_install_progress_display_level
        AddSelectEditor(builder, 27, () => Config.InstallProgressDisplayLevel, _displayLevels, Disabled, Config.InstallProgressDisplayLevel, value => Config.InstallProgressDisplayLevel = value);
        builder.AddMarkupContent(35, "\r\n");
        #endregion

        // Written inline rather than through a helper because it needs a text input instead of a
        // dropdown, using 36..42 with the trailing markup at 43.
        builder.OpenComponent<EditorWithLabelFor<string>>(36);
        builder.AddAttribute(37, "For", (Expression<Func<string>>)(() => Config.TargetVersion));
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(39);
            childBuilder.AddAttribute(40, "Disabled", Disabled);
            childBuilder.AddAttribute(41, "Value", Config.TargetVersion);
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after the property is set, so the new value flows back into Value.
            childBuilder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Config.TargetVersion = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(43, "\r\n");

        AddCheckBox(builder, 44, () => Config.AutoAcceptEula, Config.AutoAcceptEula, value => Config.AutoAcceptEula = value);
        builder.AddMarkupContent(49, "\r\n");
        AddCheckBox(builder, 50, () => Config.UseSharedComputerActivation, Config.UseSharedComputerActivation, value => Config.UseSharedComputerActivation = value);
        builder.AddMarkupContent(55, "\r\n");
        AddCheckBox(builder, 56, () => Config.ShouldUninstallOlderVersionsOfOffice, Config.ShouldUninstallOlderVersionsOfOffice, value => Config.ShouldUninstallOlderVersionsOfOffice = value);
        builder.AddMarkupContent(61, "\r\n\r\n");

        builder.OpenElement(62, "h5");
        // The heading text comes from a localization lookup keyed on this component, so it follows
        // the UI culture.
        builder.AddContent(63, LocalizationHelper.Localize(this, "ExcludedApps"));
        builder.CloseElement();
        builder.AddMarkupContent(64, "\r\n");

        // Each excluded-app checkbox binds a flag on the nested ExcludedApps object, with starts
        // six apart (65, 71, 77...), five frames for the checkbox and one for the line break.
        AddCheckBox(builder, 65, () => Config.ExcludedApps.Access, Config.ExcludedApps.Access, value => Config.ExcludedApps.Access = value);
        builder.AddMarkupContent(70, "\r\n");
        AddCheckBox(builder, 71, () => Config.ExcludedApps.Excel, Config.ExcludedApps.Excel, value => Config.ExcludedApps.Excel = value);
        builder.AddMarkupContent(76, "\r\n");
        AddCheckBox(builder, 77, () => Config.ExcludedApps.OneNote, Config.ExcludedApps.OneNote, value => Config.ExcludedApps.OneNote = value);
        builder.AddMarkupContent(82, "\r\n");
        AddCheckBox(builder, 83, () => Config.ExcludedApps.Outlook, Config.ExcludedApps.Outlook, value => Config.ExcludedApps.Outlook = value);
        builder.AddMarkupContent(88, "\r\n");
        AddCheckBox(builder, 89, () => Config.ExcludedApps.PowerPoint, Config.ExcludedApps.PowerPoint, value => Config.ExcludedApps.PowerPoint = value);
        builder.AddMarkupContent(94, "\r\n");
        AddCheckBox(builder, 95, () => Config.ExcludedApps.Publisher, Config.ExcludedApps.Publisher, value => Config.ExcludedApps.Publisher = value);
        builder.AddMarkupContent(100, "\r\n");
        AddCheckBox(builder, 101, () => Config.ExcludedApps.Teams, Config.ExcludedApps.Teams, value => Config.ExcludedApps.Teams = value);
        builder.AddMarkupContent(106, "\r\n");
        AddCheckBox(builder, 107, () => Config.ExcludedApps.Word, Config.ExcludedApps.Word, value => Config.ExcludedApps.Word = value);
        builder.AddMarkupContent(112, "\r\n");
        AddCheckBox(builder, 113, () => Config.ExcludedApps.Visio, Config.ExcludedApps.Visio, value => Config.ExcludedApps.Visio = value);
        builder.AddMarkupContent(118, "\r\n");
        AddCheckBox(builder, 119, () => Config.ExcludedApps.Lync, Config.ExcludedApps.Lync, value => Config.ExcludedApps.Lync = value);
        builder.AddMarkupContent(124, "\r\n");
        AddCheckBox(builder, 125, () => Config.ExcludedApps.Groove, Config.ExcludedApps.Groove, value => Config.ExcludedApps.Groove = value);
        builder.AddMarkupContent(130, "\r\n");
        AddCheckBox(builder, 131, () => Config.ExcludedApps.OneDrive, Config.ExcludedApps.OneDrive, value => Config.ExcludedApps.OneDrive = value);
        builder.AddMarkupContent(136, "\r\n");
        AddCheckBox(builder, 137, () => Config.ExcludedApps.Bing, Config.ExcludedApps.Bing, value => Config.ExcludedApps.Bing = value);
        builder.AddMarkupContent(142, "\r\n");
        AddCheckBox(builder, 143, () => Config.ExcludedApps.InfoPath, Config.ExcludedApps.InfoPath, value => Config.ExcludedApps.InfoPath = value);
        builder.AddMarkupContent(148, "\r\n");
        // The last control, using 149..153; no trailing markup follows, so any control added after
        // it must start at 154 or higher.
        AddCheckBox(builder, 149, () => Config.ExcludedApps.SharePointDesigner, Config.ExcludedApps.SharePointDesigner, value => Config.ExcludedApps.SharePointDesigner = value);
    }

    /// <summary>
    /// Wraps a SelectInput in a labelled editor. The "For" expression identifies the bound property
    /// for the label and validation, while value and setValue carry the actual data. The
    /// child-content lambda captures sequence, so the inner frames get offsets 3..7 of the same
    /// run.
    /// </summary>
    private void AddSelectEditor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, DropdownItem<T>[] items, bool disabled, T value, Action<T> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<T>>(sequence);
        builder.AddAttribute(sequence + 1, "For", field);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<SelectInput<T>>(sequence + 3);
            childBuilder.AddAttribute(sequence + 4, "Items", items);
            childBuilder.AddAttribute(sequence + 5, "Disabled", disabled);
            childBuilder.AddAttribute(sequence + 6, "Value", value);
            // Invoking this callback runs setValue and then re-renders this component, as with the
            // text input.
            childBuilder.AddAttribute(sequence + 7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Unlike AddSelectEditor, no disabled argument is taken: every checkbox follows the
    /// component's Disabled flag, and IsEdit has no effect on them.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(sequence);
        builder.AddAttribute(sequence + 1, "For", field);
        builder.AddAttribute(sequence + 2, "Disabled", Disabled);
        builder.AddAttribute(sequence + 3, "Checked", value);
        // Checked carries the value captured at render time; CheckedChanged writes the toggled
        // value back through setValue and triggers a re-render so the box shows it.
        builder.AddAttribute(sequence + 4, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }
}
