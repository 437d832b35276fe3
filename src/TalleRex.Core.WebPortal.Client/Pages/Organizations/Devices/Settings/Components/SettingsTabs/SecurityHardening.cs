/*
 * Shows the checkbox-type settings of a WinAgentSettingsUi object as a table, one row per setting,
 * with localized name, component and type columns plus editable checkboxes. On initialization it
 * reflects over the object's public properties and keeps those whose value is a checkbox ISetting.
 * Outside a top-level policy it keeps only the inheritable ones. The table pulls its rows through
 * a data callback that reads those properties again. Checkbox edits are written straight into the
 * setting instances.
 */
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class SecurityHardening : ComponentBase
{
    /// <summary>
    /// Filled once in OnInitializedAsync; it stays null when Settings was null then, because the
    /// null-conditional chain yields null instead of an array.
    /// </summary>
    private PropertyInfo[] _securityProperties = default!;

    [Parameter]
    public WinAgentSettingsUi Settings { get; set; } = default!;

    [Parameter]
    public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }

    /// <summary>
    /// When true, every checkbox setting is listed, its Enabled box is always editable and the
    /// allow-user-control column is shown; when false, only inheritable settings appear.
    /// </summary>
    [Parameter]
    public bool IsTopLevelPolicy { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Runs only at initialization, so later parameter changes do not rebuild the list. For
        // example, a non-inheritable checkbox setting is kept only when IsTopLevelPolicy is true.
        _securityProperties = Settings?.GetType()
            .GetProperties()
            .Where(x => x.GetValue(Settings) is ISetting
                { Type: WinAgentSettingsKeyTypeUi.CheckBox } setting &&
                        (IsTopLevelPolicy || setting.IsInheritable))
            .ToArray()!;
    }
    
    /// <summary>
    /// Row source for the table; values are read from the current Settings instance on each call,
    /// and an empty array is returned if no property list was built.
    /// </summary>
    private async Task<ISetting[]> GetSecuritySettings()
    {
        if (_securityProperties == null) return await Task.FromResult(Array.Empty<Setting<bool>>());
        return _securityProperties.Select(x => x.GetValue(Settings) as ISetting).ToArray();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals for each builder call, which render-tree diffing
        // depends on.
        builder.OpenComponent<SimpleTable<ISetting>>(0);
        builder.AddComponentParameter(1, "ShowPager", false);
        builder.AddComponentParameter(2, "ShowInPanel", false);
        builder.AddComponentParameter(3, "ShowPageSize", false);
        builder.AddComponentParameter(4, "ShowColumnVisibility", false);
        builder.AddComponentParameter(5, "Data", new Func<Task<ISetting[]>>(() => GetSecuritySettings()));
        builder.AddAttribute(6, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<ISetting>>(7);
            // The header comes from the For expression on Key, while the cell shows the localized
            // key.
            columns.AddComponentParameter(8, "For", (Expression<Func<ISetting, object>>)(x => x.Key));
            columns.AddComponentParameter(9, "ChildContent", (RenderFragment<ISetting>)(context => content =>
            {
                content.AddContent(10, this.Localize(context.Key));
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(11, "\r\n                ");

            columns.OpenComponent<SimpleColumn<ISetting>>(12);
            columns.AddComponentParameter(13, "Title", this.Localize("RelatedComponent"));
            columns.AddComponentParameter(14, "ChildContent", (RenderFragment<ISetting>)(context => content =>
            {
                // Looks up the key with a ".Component" suffix, so key "X" is localized as
                // "X.Component".
                content.AddContent(15, this.Localize(context.Key + ".Component"));
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(16, "\r\n                ");

            columns.OpenComponent<SimpleColumn<ISetting>>(17);
            columns.AddComponentParameter(18, "Title", this.Localize("Type"));
            columns.AddComponentParameter(19, "ChildContent", (RenderFragment<ISetting>)(context => content =>
            {
                // Every row shows the same localized type text.
                content.AddContent(20, this.Localize("Configuration change"));
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(21, "\r\n                ");

            columns.OpenComponent<SimpleColumn<ISetting>>(22);
            columns.AddComponentParameter(23, "Title", this.Localize("Enabled"));
            columns.AddComponentParameter(24, "ChildContent", (RenderFragment<ISetting>)(context => content =>
            {
                // Only bool settings get a checkbox; any other checkbox-typed setting leaves this
                // cell empty.
                if (context.Type == WinAgentSettingsKeyTypeUi.CheckBox && context is Setting<bool> setting)
                {
                    content.OpenComponent<CheckBox>(25);
                    // Locked only when this is not a top-level policy and the parent setting
                    // forbids user control.
                    content.AddComponentParameter(26, "Disabled", !IsTopLevelPolicy && !setting.ParentAllowUserControl);
                    content.AddComponentParameter(27, "Checked", setting.Value);
                    content.AddComponentParameter(28, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value =>
                    {
                        // Writes into the setting instance taken from Settings; no copy is made
                        // here.
                        setting.Value = value;
                    }));
                    content.CloseComponent();
                }
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(29, "\r\n                ");

            columns.OpenComponent<SimpleColumn<ISetting>>(30);
            columns.AddComponentParameter(31, "For", (Expression<Func<ISetting, object>>)(x => x.AllowUserControl));
            // Shown only for top-level policies, matching the Disabled rule above.
            columns.AddComponentParameter(32, "Visible", IsTopLevelPolicy);
            columns.AddComponentParameter(33, "ChildContent", (RenderFragment<ISetting>)(context => content =>
            {
                // Non-inheritable settings get no allow-user-control box.
                if (context.IsInheritable)
                {
                    content.OpenComponent<CheckBox>(34);
                    content.AddComponentParameter(35, "Checked", context.AllowUserControl);
                    content.AddComponentParameter(36, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value =>
                    {
                        context.AllowUserControl = value;
                    }));
                    content.CloseComponent();
                }
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Applies the same test as the filter in OnInitializedAsync: checkbox type, and inheritable
    /// unless this is a top-level policy.
    /// </summary>
    private bool IsCheckboxTypeProperty(PropertyInfo x)
    {
        return x.GetValue(Settings) is ISetting chbx && chbx.Type == WinAgentSettingsKeyTypeUi.CheckBox &&
               (IsTopLevelPolicy || chbx.IsInheritable);
    }
}
