/*
 * Renders an editor for a virtual machine template's hardware settings as a series of collapsible
 * panels built directly in C# rather than markup. The first parameter set that supplies a model
 * runs a one-time setup: outside general mode it asks the package whether SCVMM is enabled and
 * whether the DVD, CD and secure boot quotas are exhausted, then defaults the generation. The
 * results are kept in private flags that the render tree reads to show, hide or lock individual
 * controls. Panel bodies are assembled from small helpers that each wrap their output in a region,
 * so sequence numbers inside every helper can restart at zero. Edits go straight into the model
 * through EventCallbacks created against this component, which makes Blazor rerender it after each
 * change.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

/// <summary>
/// Holds no copy of the settings: every control reads from and writes to the Model instance passed
/// in by the parent, so the parent sees edits immediately.
/// </summary>
public class VirtualMachineTemplateInfo : ComponentBase
{
    #region Parameters
    [Parameter] public VirtualMachineTemplateUi Model { get; set; }
    [Parameter] public bool IsSnapshotsVisible { get; set; } = true;
    [Parameter] public bool IsGenerationVisible { get; set; } = true;
    [Parameter] public bool IsDvdVisible { get; set; } = true;
    [Parameter] public bool IsResourcesDisabled { get; set; } = true;
    [Parameter] public bool IsGenerationDisabled { get; set; } = true;
    [Inject] public IVirtualMachinesController VirtualMachinesController { get; set; }
    [Inject] public IPackageQuotasController PackageQuotasController { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public bool IsSummaryMode { get; set; }
    [Parameter] public bool IsGeneral { get; set; }
    [Parameter] public bool IsCreateByTemplate { get; set; }
    #endregion
    
    /// <summary>
    /// These three flags start as true, so in general mode, and in any render that runs while the
    /// quota queries are still pending, the DVD panel, the CD option and secure boot are treated as
    /// available.
    /// </summary>
    private bool _dvdVisible = true;
    private bool _secureBootEnabled = true;
    private bool _cdAllowed = true;
    /// <summary>
    /// Stays false in general mode, which keeps the availability sets panel hidden there.
    /// </summary>
    private bool _isScvmmEnabled;
    /// <summary>
    /// Guards the one-time setup so that later parameter updates do not repeat the controller
    /// queries or overwrite the model's generation.
    /// </summary>
    private bool _modelLoaded;

    /// <summary>
    /// Blazor may render once while this method is still awaiting and again when it completes, so
    /// the first render can show the default flag values before the quotas arrive.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // With no model, nothing is queried or defaulted here, and the render tree shows only the
        // spinner. A model supplied after the first render is set up once, when it arrives.
        if (Model != null && !_modelLoaded)
        {
            // Set before the first await, so a parameter update that arrives while the queries are
            // pending does not start a second round of queries.
            _modelLoaded = true;
            // General mode has no package context, so no package queries run and the flags keep
            // their defaults.
            if (!IsGeneral)
            {
                _isScvmmEnabled = await VirtualMachinesController.IsScVmmEnabled(PackageId);
                var quota = await PackageQuotasController.GetQuota(PackageId, QuotaUi.VirtualizationDvd);
                // An exhausted quota hides the feature. For example, QuotaExhausted true for the
                // DVD quota sets _dvdVisible to false, which hides the whole DVD panel.
                _dvdVisible = !quota.QuotaExhausted;
                quota = await PackageQuotasController.GetQuota(PackageId, QuotaUi.VirtualizationCd);
                // The CD result controls both the boot-from-CD check box and the toggle next to it
                // in the BIOS panel.
                _cdAllowed = !quota.QuotaExhausted;
                quota = await PackageQuotasController.GetQuota(PackageId, QuotaUi.VirtualizationSecureBoot);
                _secureBootEnabled = !quota.QuotaExhausted;
            }

            // generation
            Model.Generation ??= GenerationType.Generation1;
        }
    }

    /// <summary>
    /// Top-level panels use fixed sequence numbers 1 to 8. The availability sets panel is emitted
    /// only when SCVMM is enabled and the component is not in general mode.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // generation
        AddPanel(builder, 1, Localize("Generation"), IsGenerationVisible, body =>
            AddEditor(body, 0, () => Model.Generation, editor =>
            {
                // Changing the generation rerenders the component and can change whether the
                // secure boot option is offered, because IsSecureBootAvailable reads
                // Model.Generation.
                editor.OpenComponent<DropdownEnum<GenerationType>>(0);
                editor.AddComponentParameter(1, "Disabled", IsGenerationDisabled);
                editor.AddComponentParameter(2, "Value", Model.Generation);
                editor.AddComponentParameter(3, "ValueChanged",
                    EventCallback.Factory.Create<GenerationType?>(this, value => Model.Generation = value));
                editor.CloseComponent();
            }));

        // resources
        AddPanel(builder, 2, Localize("Resources"), null, body =>
        {
            // The resource inputs pass no minimum, unlike the controlled numbers, which use 0.
            // They are locked by IsResourcesDisabled, which defaults to true, rather than by
            // IsLocked.
            AddEditor(body, 0, () => Model.CpuCores, editor =>
                AddTrailingText(editor, 0, Localize("Cores"), input =>
                    AddNumberInput(input, 0, null, IsResourcesDisabled, Model.CpuCores, value => Model.CpuCores = value)));
            AddEditor(body, 1, () => Model.RamSize, editor =>
                AddTrailingText(editor, 0, Localize("Mb"), input =>
                    AddNumberInput(input, 0, null, IsResourcesDisabled, Model.RamSize, value => Model.RamSize = value)));
            AddEditor(body, 2, () => Model.HddSize, editor =>
                AddTrailingText(editor, 0, Localize("Gb"), input =>
                    AddNumberInput(input, 0, null, IsResourcesDisabled, Model.HddSize, value => Model.HddSize = value)));
        });

        // hard drive IOPS
        AddPanel(builder, 3, Localize("HardDriveQualityOfServiceManagement"), null, body =>
        {
            // Only the two IOPS rows pass help text, which is rendered under the input as a help
            // block.
            AddControlledNumber(body, 0, () => Model.HddIoPsMinValue, Localize("IopsMinimum"),
                () => Model.HddIoPsMinAllowUserControl, value => Model.HddIoPsMinAllowUserControl = value,
                () => Model.HddIoPsMinValue, value => Model.HddIoPsMinValue = value,
                Localize("IopsMinimumDefaultValue"));
            AddControlledNumber(body, 1, () => Model.HddIoPsMaxValue, Localize("IopsMaximum"),
                () => Model.HddIoPsMaxAllowUserControl, value => Model.HddIoPsMaxAllowUserControl = value,
                () => Model.HddIoPsMaxValue, value => Model.HddIoPsMaxValue = value,
                Localize("IopsMaximumDefaultValue"));
        });

        // dynamic memory
        AddPanel(builder, 4, Localize("DynamicMemory"), null, body =>
        {
            // Passing IsGeneral as controlVisible shows the allow-user-control toggle only in
            // general mode. The check box itself stays visible and follows IsLocked.
            AddAllowUserControl(body, 0, null, IsGeneral, Model.DynamicMemoryEnabledAllowUserControl,
                value => Model.DynamicMemoryEnabledAllowUserControl = value,
                control => AddCheckBox(control, 0, () => Model.DynamicMemoryEnabledValue, null,
                    IsLocked(Model.DynamicMemoryEnabledAllowUserControl), Model.DynamicMemoryEnabledValue,
                    value => Model.DynamicMemoryEnabledValue = value));

            // The four dynamic memory rows exist only while the check box is ticked. Ticking or
            // unticking it rerenders the component and adds or removes them.
            if (Model.DynamicMemoryEnabledValue)
            {
                AddControlledNumber(body, 1, () => Model.DynamicMemoryMinimumValue, Localize("Mb"),
                    () => Model.DynamicMemoryMinimumAllowUserControl, value => Model.DynamicMemoryMinimumAllowUserControl = value,
                    () => Model.DynamicMemoryMinimumValue, value => Model.DynamicMemoryMinimumValue = value);
                AddControlledNumber(body, 2, () => Model.DynamicMemoryMaximumValue, Localize("Mb"),
                    () => Model.DynamicMemoryMaximumAllowUserControl, value => Model.DynamicMemoryMaximumAllowUserControl = value,
                    () => Model.DynamicMemoryMaximumValue, value => Model.DynamicMemoryMaximumValue = value);
                AddControlledNumber(body, 3, () => Model.DynamicMemoryBufferValue, Localize("Percentage"),
                    () => Model.DynamicMemoryBufferAllowUserControl, value => Model.DynamicMemoryBufferAllowUserControl = value,
                    () => Model.DynamicMemoryBufferValue, value => Model.DynamicMemoryBufferValue = value);
                AddControlledNumber(body, 4, () => Model.DynamicMemoryPriorityValue, Localize("Priority"),
                    () => Model.DynamicMemoryPriorityAllowUserControl, value => Model.DynamicMemoryPriorityAllowUserControl = value,
                    () => Model.DynamicMemoryPriorityValue, value => Model.DynamicMemoryPriorityValue = value);
            }
        });

        // snapshots
        AddPanel(builder, 5, Localize("Snapshots"), IsSnapshotsVisible, body =>
            AddControlledNumber(body, 0, () => Model.SnapshotsValue, null,
                () => Model.SnapshotsAllowUserControl, value => Model.SnapshotsAllowUserControl = value,
                () => Model.SnapshotsValue, value => Model.SnapshotsValue = value));

        // bios
        AddPanel(builder, 6, Localize("BIOS"), null, body =>
        {
            // When the CD quota is exhausted, both the toggle and the check box are hidden. The
            // toggle also requires general mode.
            AddAllowUserControl(body, 0, null, IsGeneral && _cdAllowed, Model.BootFromCdAllowUserControl,
                value => Model.BootFromCdAllowUserControl = value,
                control => AddCheckBox(control, 0, () => Model.BootFromCdValue, _cdAllowed,
                    IsLocked(Model.BootFromCdAllowUserControl), Model.BootFromCdValue,
                    value => Model.BootFromCdValue = value));

            AddAllowUserControl(body, 1, null, IsGeneral, Model.NumLockAllowUserControl,
                value => Model.NumLockAllowUserControl = value,
                control => AddCheckBox(control, 0, () => Model.NumLockValue, null,
                    IsLocked(Model.NumLockAllowUserControl), Model.NumLockValue,
                    value => Model.NumLockValue = value));

            // Secure boot needs both the quota and Generation2. For example, with Generation1
            // IsSecureBootAvailable returns false and both controls are hidden even if the quota
            // is free.
            AddAllowUserControl(body, 2, null, IsGeneral && IsSecureBootAvailable(), Model.DisableSecureBootAllowUserControl,
                value => Model.DisableSecureBootAllowUserControl = value,
                control => AddCheckBox(control, 0, () => Model.DisableSecureBootValue, IsSecureBootAvailable(),
                    IsLocked(Model.DisableSecureBootAllowUserControl), Model.DisableSecureBootValue,
                    value => Model.DisableSecureBootValue = value));
        });

        // dvd
        AddPanel(builder, 7, Localize("DVD"), _dvdVisible && IsDvdVisible, body =>
            AddAllowUserControl(body, 0, null, null, Model.DvdInstalledAllowUserControl,
                value => Model.DvdInstalledAllowUserControl = value,
                control => AddCheckBox(control, 0, () => Model.DvdInstalledValue, null,
                    IsLocked(Model.DvdInstalledAllowUserControl), Model.DvdInstalledValue,
                    value => Model.DvdInstalledValue = value)));

        // availability sets
        if (_isScvmmEnabled && !IsGeneral)
        {
            // The child component receives the package, the summary flag and the current set
            // names. It writes the chosen array back through ModelChanged.
            AddPanel(builder, 8, Localize("AvailabilitySets"), null, body =>
            {
                body.OpenComponent<AvailabilitySets>(0);
                body.AddComponentParameter(1, "PackageId", PackageId);
                body.AddComponentParameter(2, "IsSummaryMode", IsSummaryMode);
                body.AddComponentParameter(3, "Model", Model.AvailabilitySets);
                body.AddComponentParameter(4, "ModelChanged",
                    EventCallback.Factory.Create<string[]>(this, value => Model.AvailabilitySets = value));
                body.CloseComponent();
            });
        }
    }

    /// <summary>
    /// Resolves the text through LocalizationHelper, using this component as the lookup context and
    /// passing no extra argument.
    /// </summary>
    private string Localize(string key) => LocalizationHelper.Localize(this, key, null);

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, summary mode always locks the control. Otherwise
    /// it locks only when creating from a template, outside general mode, and the setting does not
    /// allow user control. For example, template true, general false, allowed false, summary false
    /// gives true.
    /// </summary>
    private bool IsLocked(bool allowUserControl) =>
        IsCreateByTemplate && !IsGeneral && !allowUserControl || IsSummaryMode;

    /// <summary>
    /// Reads Model without a null check, so it is called only from the render path after the Model
    /// null check has passed.
    /// </summary>
    private bool IsSecureBootAvailable() =>
        _secureBootEnabled && Model.Generation == GenerationType.Generation2;

    /// <summary>
    /// A null visible omits the Visible parameter, so CollapsedPanel falls back to its own default.
    /// The plain header string is wrapped in a fragment because the panel expects a RenderFragment.
    /// </summary>
    private static void AddPanel(RenderTreeBuilder builder, int sequence, string header, bool? visible, RenderFragment body)
    {
        // The region gives the panel its own sequence-number scope, so fixed inner numbers from 0
        // to 3 do not collide with those of sibling panels.
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        if (visible.HasValue)
            builder.AddComponentParameter(1, "Visible", visible.Value);
        builder.AddComponentParameter(2, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(0, header)));
        builder.AddComponentParameter(3, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The expression is passed as For so the editor can derive its label from the bound model
    /// property.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddTrailingText(RenderTreeBuilder builder, int sequence, string text, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TrailingTextWrapper>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits a plain span with the help-block class and no component around it.
    /// </summary>
    private static void AddHelpBlock(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "help-block");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A null min omits the Min parameter rather than sending zero. The callback targets this
    /// component, so each change also rerenders it.
    /// </summary>
    private void AddNumberInput(RenderTreeBuilder builder, int sequence, int? min, bool disabled, int value, Action<int> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<NumberInput<int>>(0);
        if (min.HasValue)
            builder.AddComponentParameter(1, "Min", min.Value);
        builder.AddComponentParameter(2, "Disabled", disabled);
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The expression feeds For, while Value and ValueChanged do the actual binding. A null visible
    /// leaves the check box's own default visibility in place.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool? visible, bool disabled, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        if (visible.HasValue)
            builder.AddComponentParameter(2, "Visible", visible.Value);
        builder.AddComponentParameter(3, "Disabled", disabled);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The cssClass and controlVisible parameters are sent only when given, so AllowUserControl
    /// keeps its own defaults otherwise. The toggle state and its change callback are independent
    /// of the content's value.
    /// </summary>
    private void AddAllowUserControl(RenderTreeBuilder builder, int sequence, string cssClass, bool? controlVisible,
        bool isAllowed, Action<bool> setAllowed, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<AllowUserControl>(0);
        if (cssClass != null)
            builder.AddComponentParameter(1, "Class", cssClass);
        if (controlVisible.HasValue)
            builder.AddComponentParameter(2, "AllowUserControlVisible", controlVisible.Value);
        builder.AddComponentParameter(3, "IsAllowUserControl", isAllowed);
        builder.AddComponentParameter(4, "IsAllowUserControlChanged", EventCallback.Factory.Create<bool>(this, setAllowed));
        builder.AddComponentParameter(5, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Takes getter delegates instead of values, so the allowed flag and the number are read each
    /// time the inner fragment renders rather than when the outer call runs. A null unit renders
    /// the bare input, and any other unit renders it with trailing text. The minimum is always 0.
    /// </summary>
    private void AddControlledNumber(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, string unit,
        Func<bool> isAllowed, Action<bool> setAllowed, Func<int> getValue, Action<int> setValue, string helpText = null)
    {
        AddEditor(builder, sequence, field, editor =>
        {
            // The toggle shows only in general mode, while the number input is locked through
            // IsLocked using the current allowed flag.
            AddAllowUserControl(editor, 0, "align-items-center", IsGeneral, isAllowed(), setAllowed, control =>
            {
                if (unit == null)
                    AddNumberInput(control, 0, 0, IsLocked(isAllowed()), getValue(), setValue);
                else
                    AddTrailingText(control, 0, unit, input =>
                        AddNumberInput(input, 0, 0, IsLocked(isAllowed()), getValue(), setValue));
            });
            if (helpText != null)
                AddHelpBlock(editor, 1, helpText);
        });
    }
}
