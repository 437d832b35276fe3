/*
 * Renders an edit form for a Win32 app configuration object and writes every change straight back
 * onto the `Config` instance the parent passes in. `BuildRenderTree` walks the properties in a
 * fixed order and hands each one to `AddEditor` or `AddCheckBox`. Those helpers wrap a labelled or
 * validated component that is bound to a lambda expression naming the property. `TextField`,
 * `NumberField` and `SelectField` build the input fragments that `AddEditor` places as child
 * content, and each of them reads the shared `Disabled` flag. The four dropdown item arrays are
 * built once per component instance and reused on every render.
 */
using System;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices.IntuneApps;

public class IntuneWinAppConfig : ComponentBase
{
    [Parameter]
    [EditorRequired]
    public IntuneWinAppConfigUi Config { get; set; } = new();

    [Parameter]
    public bool Disabled { get; set; }
    
    /// <summary>
    /// Built once at field initialization, so the dropdown options are not recomputed on each
    /// render.
    /// </summary>
    private readonly DropdownItem<RunAsAccountUi>[] _installBehaviors = EnumExtensions.GetDropdownItems<RunAsAccountUi>();
    private readonly DropdownItem<DeviceRestartBehaviorUi>[] _restartBehaviors = EnumExtensions.GetDropdownItems<DeviceRestartBehaviorUi>();
    private readonly DropdownItem<WindowsArchitectureUi>[] _windowsArchitectures = EnumExtensions.GetDropdownItems<WindowsArchitectureUi>();
    private readonly DropdownItem<MinimumSupportedWindowsReleaseUi>[] _minimumSupportedWindowsReleases = EnumExtensions.GetDropdownItems<MinimumSupportedWindowsReleaseUi>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence arguments 0 through 19 identify call sites for render-tree diffing and must
        // stay unique and constant across renders. A newly added field needs its own unused number
        // at this level.
        AddEditor(builder, 0, () => Config.NameInRegistry,
            TextField(Config.NameInRegistry, value => Config.NameInRegistry = value));
        AddCheckBox(builder, 1, () => Config.IsStrictEquals, Config.IsStrictEquals,
            value => Config.IsStrictEquals = value);
        AddEditor(builder, 2, () => Config.Version,
            TextField(Config.Version, value => Config.Version = value));
        AddEditor(builder, 3, () => Config.InstallerUrl,
            TextField(Config.InstallerUrl, value => Config.InstallerUrl = value));
        AddEditor(builder, 4, () => Config.InstallerArgs,
            TextField(Config.InstallerArgs, value => Config.InstallerArgs = value));
        AddCheckBox(builder, 5, () => Config.IsInstallerMsi, Config.IsInstallerMsi,
            value => Config.IsInstallerMsi = value);
        AddCheckBox(builder, 6, () => Config.UninstallOnUpdate, Config.UninstallOnUpdate,
            value => Config.UninstallOnUpdate = value);

        // The tooltip takes sequences 7 to 9 directly in this builder, which is why the next
        // editor continues at 10. The checkbox inside it is rendered into the `ChildContent`
        // fragment's own builder, so its sequence 0 does not collide with the 0 used above.
        builder.OpenComponent<Tooltip>(7);
        builder.AddComponentParameter(8, "Title", LocalizationHelper.Localize(this, "UpdateOnVersionChangeHint", null));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
            AddCheckBox(content, 0, () => Config.UpdateOnVersionChange, Config.UpdateOnVersionChange,
                value => Config.UpdateOnVersionChange = value)));
        builder.CloseComponent();

        AddEditor(builder, 10, () => Config.InstallMinutes,
            NumberField(Config.InstallMinutes, value => Config.InstallMinutes = value));
        AddCheckBox(builder, 11, () => Config.AllowCompanyPortalUninstall, Config.AllowCompanyPortalUninstall,
            value => Config.AllowCompanyPortalUninstall = value);
        AddEditor(builder, 12, () => Config.InstallBehavior,
            SelectField(_installBehaviors, Config.InstallBehavior, value => Config.InstallBehavior = value));
        AddEditor(builder, 13, () => Config.RestartBehavior,
            SelectField(_restartBehaviors, Config.RestartBehavior, value => Config.RestartBehavior = value));
        AddEditor(builder, 14, () => Config.WindowsArchitecture,
            SelectField(_windowsArchitectures, Config.WindowsArchitecture, value => Config.WindowsArchitecture = value));
        AddEditor(builder, 15, () => Config.MinimumSupportedWindowsRelease,
            SelectField(_minimumSupportedWindowsReleases, Config.MinimumSupportedWindowsRelease,
                value => Config.MinimumSupportedWindowsRelease = value));
        AddEditor(builder, 16, () => Config.RequireDiskSpaceMb,
            NumberField(Config.RequireDiskSpaceMb, value => Config.RequireDiskSpaceMb = value));
        AddEditor(builder, 17, () => Config.RequireRamMb,
            NumberField(Config.RequireRamMb, value => Config.RequireRamMb = value));
        AddEditor(builder, 18, () => Config.RequireCpuNum,
            NumberField(Config.RequireCpuNum, value => Config.RequireCpuNum = value));
        AddEditor(builder, 19, () => Config.RequireCpuMhz,
            NumberField(Config.RequireCpuMhz, value => Config.RequireCpuMhz = value));
    }

    /// <summary>
    /// Static because it reads no instance state. `Disabled` reaches the input through the fragment
    /// built by the field helpers, not through this wrapper.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment input)
    {
        // The region gives the wrapper frames their own sequence space. This lets the 0 to 2
        // numbers inside be reused on every call without clashing with the caller's sequence.
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", input);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Disabled", Disabled);
        builder.AddComponentParameter(3, "Checked", value);
        // Creating the callback with this component as receiver makes it re-render after
        // `setValue` runs, so `Checked` picks up the new value on the next pass.
        builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// `value` is captured when `BuildRenderTree` creates the fragment, so each render passes the
    /// property's current value. Edits come back only through `setValue`.
    /// </summary>
    private RenderFragment TextField(string value, Action<string> setValue) => builder =>
    {
        builder.OpenComponent<TextInput<string>>(0);
        builder.AddComponentParameter(1, "Disabled", Disabled);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    };

    /// <summary>
    /// Bound only to int. Every property passed here, such as `InstallMinutes` or `RequireCpuMhz`,
    /// must be an int for the call to compile.
    /// </summary>
    private RenderFragment NumberField(int value, Action<int> setValue) => builder =>
    {
        builder.OpenComponent<NumberInput<int>>(0);
        builder.AddComponentParameter(1, "Disabled", Disabled);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    };

    /// <summary>
    /// `TValue` ties the item list, the current value and the setter to the same enum type. For
    /// example, `_restartBehaviors` can be paired only with `RestartBehavior`.
    /// </summary>
    private RenderFragment SelectField<TValue>(DropdownItem<TValue>[] items, TValue value, Action<TValue> setValue) => builder =>
    {
        builder.OpenComponent<SelectInput<TValue>>(0);
        builder.AddComponentParameter(1, "Items", items);
        builder.AddComponentParameter(2, "Disabled", Disabled);
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    };
}
