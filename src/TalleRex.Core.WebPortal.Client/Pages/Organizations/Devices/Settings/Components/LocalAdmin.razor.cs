/*
 * Blazor component, with its render tree built by hand, that edits a device's local-admin settings
 * through four two-way-bound parameters: an enabled flag, an account name, an auto-rotate flag and
 * a rotation interval. Each handler first stores the new value in its own parameter and then
 * invokes the matching Changed callback, so the parent can take the value up. The enabled flag is
 * shown through a nullable enum dropdown backed by _localAdminEnabled, which OnParametersSet
 * rebuilds from the bool. The name, auto-rotate and interval controls are disabled whenever the
 * whole component is disabled or the local admin is off.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public class LocalAdmin : ComponentBase
{
    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool DeviceLocalAdminEnabled { get; set; }

    [Parameter]
    public EventCallback<bool> DeviceLocalAdminEnabledChanged { get; set; }

    [Parameter]
    public string DeviceLocalAdmin { get; set; }

    [Parameter]
    public EventCallback<string> DeviceLocalAdminChanged { get; set; }

    [Parameter]
    public bool AutoRotateLocalAdminPassword { get; set; }

    [Parameter]
    public EventCallback<bool> AutoRotateLocalAdminPasswordChanged { get; set; }
    [Parameter]
    public int AutoRotateLocalAdminPasswordInterval { get; set; }

    [Parameter]
    public EventCallback<int> AutoRotateLocalAdminPasswordIntervalChanged { get; set; }

    /// <summary>
    /// Nullable because the dropdown's value type is AutoRunStatus?. Since it is rebuilt on every
    /// parameter set, a selection only lasts if the parent passes the new bool back down.
    /// </summary>
    AutoRunStatus? _localAdminEnabled;
    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // The tri-state dropdown value follows the bool parameter each time the parent sets
        // parameters, so later changes to DeviceLocalAdminEnabled update it.
        _localAdminEnabled = DeviceLocalAdminEnabled ? AutoRunStatus.Enabled : AutoRunStatus.Disabled;
    }

    /// <summary>
    /// A null selection is ignored, so neither the field nor the parent changes. Every value other
    /// than Enabled maps to false; for example, choosing Disabled sends false. Setting the
    /// parameter locally lets the next render disable the dependent inputs before the parent
    /// responds.
    /// </summary>
    private async Task DeviceLocalAdminEnabledValueChanged(AutoRunStatus? status)
    {
        if (status.HasValue)
        {
            _localAdminEnabled = status;
            DeviceLocalAdminEnabled = _localAdminEnabled == AutoRunStatus.Enabled;
            await DeviceLocalAdminEnabledChanged.InvokeAsync(DeviceLocalAdminEnabled);
        }
    }

    /// <summary>
    /// The nullable input can report null, for example when the field is cleared. That case is
    /// dropped, so the last valid interval stays and the parent is not notified.
    /// </summary>
    private async Task IntervalChanged(int? interval)
    {
        if(interval.HasValue)
        {
            this.AutoRotateLocalAdminPasswordInterval = interval.Value;
            await this.AutoRotateLocalAdminPasswordIntervalChanged.InvokeAsync(this.AutoRotateLocalAdminPasswordInterval);
        }
    }

    private async Task AutoRotateChanged(bool autoRotate)
    {
        this.AutoRotateLocalAdminPassword = autoRotate;
        await this.AutoRotateLocalAdminPasswordChanged.InvokeAsync(this.AutoRotateLocalAdminPassword);
    }

    /// <summary>
    /// A null from the text input becomes an empty string, so the parent never receives null.
    /// </summary>
    private async Task LocalAdminChanged(string localAdmin)
    {
        this.DeviceLocalAdmin = localAdmin ?? string.Empty;
        await this.DeviceLocalAdminChanged.InvokeAsync(this.DeviceLocalAdmin);
    }

    /// <summary>
    /// The sequence numbers 0 through 28 are fixed literals that Blazor's diffing uses to match
    /// render frames between renders. Keep each one unique and stable when adding or reordering
    /// controls. The "\r\n" markup only adds whitespace between the controls.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<bool>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => DeviceLocalAdminEnabled));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<AutoRunStatus>>(3);
            content.AddComponentParameter(4, "Value", _localAdminEnabled);
            content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<AutoRunStatus?>(this, DeviceLocalAdminEnabledValueChanged));
            content.AddComponentParameter(6, "Disabled", Disabled);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<string>>(8);
        builder.AddComponentParameter(9, "For", (Expression<Func<string>>)(() => DeviceLocalAdmin));
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(11);
            content.AddComponentParameter(12, "Value", DeviceLocalAdmin);
            content.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, LocalAdminChanged));
            // The name stays editable only when the component is enabled and the local admin is
            // on. For example, Disabled=false with DeviceLocalAdminEnabled=false still disables
            // it.
            content.AddComponentParameter(14, "Disabled", Disabled || !DeviceLocalAdminEnabled);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(15, "\r\n");

        builder.OpenComponent<CheckBoxFor<bool>>(16);
        builder.AddComponentParameter(17, "For", (Expression<Func<bool>>)(() => AutoRotateLocalAdminPassword));
        builder.AddComponentParameter(18, "Value", AutoRotateLocalAdminPassword);
        builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, AutoRotateChanged));
        builder.AddComponentParameter(20, "Disabled", !DeviceLocalAdminEnabled || Disabled);
        builder.CloseComponent();
        builder.AddMarkupContent(21, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<int>>(22);
        builder.AddComponentParameter(23, "For", (Expression<Func<int>>)(() => AutoRotateLocalAdminPasswordInterval));
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(content =>
        {
            // The input is int? rather than int so that an empty entry reaches IntervalChanged as
            // null, where it is filtered out.
            content.OpenComponent<NumberInput<int?>>(25);
            content.AddComponentParameter(26, "Value", (int?)AutoRotateLocalAdminPasswordInterval);
            content.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<int?>(this, IntervalChanged));
            content.AddComponentParameter(28, "Disabled", !DeviceLocalAdminEnabled || Disabled);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
