/*
 * Renders the Hyper-V replication edit tab for one virtual machine and sends replication changes
 * back through the virtual machine controller. BaseOnInitializedAsync loads several things into
 * private fields that the render methods read on every render: the replication quota, the replica
 * detail info, the extended VM (for its disks and replication state), any existing replication
 * settings and, when the service has a server name, its certificates. BuildRenderTree wraps
 * BuildContent, which shows a quota warning, a status row with Details, Pause and Resume buttons
 * for an existing replica, the configuration form and a details modal. Submitting the form goes to
 * Update, which sets or disables replication depending on the Enable checkbox.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/hyper-v/virtual-machines/replication")]
public class Replication: EditBase
{
    /// <summary>
    /// Injected by Blazor and used only once, to read the replication quota for the package.
    /// </summary>
    [Inject]
    public IPackageQuotasController PackageQuotasController { get; set; } = null!;
    
    /// <summary>
    /// Settings model bound to the edit form and sent by SetReplication. It is replaced with the
    /// loaded replication, or with a new empty model when none exists.
    /// </summary>
    private VmReplicationUi _vmReplica = new();
    
    /// <summary>
    /// Read-only status and statistics shown in the status row and the details modal. It is never
    /// null, because a missing result is replaced with a new instance.
    /// </summary>
    private ReplicationDetailInfoUi _vmReplicaInfo = new();

    /// <summary>
    /// Null until loaded, or when the quota call returns null. A null quota is treated like an
    /// exhausted one: the warning shows and the configuration panel is hidden.
    /// </summary>
    private QuotaValueInfoUi? _quota;
    
    /// <summary>
    /// Bound to the Enable replication checkbox and starts true only when a replication was loaded.
    /// It decides whether the configuration fields render and, in Update, whether to set or disable
    /// replication.
    /// </summary>
    private bool _replicationEnabled;
    
    /// <summary>
    /// Checkbox items for the VM's disks, with the disk path as both value and label. It is null
    /// when the VM reports no disk list, which hides the disk field.
    /// </summary>
    private CheckBoxListItem<string>[]? _disks;

    /// <summary>
    /// Set by the reference capture in BuildContent once the modal has rendered; Details relies on
    /// it being set.
    /// </summary>
    private ModalDialog? _modal;

    /// <summary>
    /// Certificate choices keyed by thumbprint, loaded only when the service has a server name.
    /// </summary>
    private DropdownItem<string>[]? _certificates;
    
    /// <summary>
    /// Server name of the service. When it is null or empty, the thumbprint is a free text input
    /// instead of a dropdown.
    /// </summary>
    private string? _computerName;
    
    /// <summary>
    /// UI-only choice between latest-only and additional recovery points. It is not part of the
    /// model; SetReplication maps it onto AdditionalRecoveryPoints and VssSnapshotFrequencyHour
    /// before saving.
    /// </summary>
    private RecoveryPoints _recoveryPoints;

    /// <summary>
    /// UI-only VSS flag. When it is false at save time, the snapshot frequency is sent as 0.
    /// </summary>
    private bool _volumeShadowCopyService;
    
    /// <summary>
    /// Extended VM info. Its ReplicationState picks which of Pause or Resume is visible, and
    /// ReloadVm refreshes it.
    /// </summary>
    private VirtualMachineUi? _vm;

    /// <summary>
    /// True when no replication exists for the VM. It keeps the status row hidden and turns the
    /// disk field into an editable checklist instead of a read-only list.
    /// </summary>
    private bool _replicaIsNull;

    /// <summary>
    /// Controls the visibility of the configuration panel and of both panels inside the details
    /// modal.
    /// </summary>
    private bool QuotaAvailable => _quota is not null && !_quota.QuotaExhausted;
    
    /// <summary>
    /// Runs the loads in sequence. The quota is fetched first, so the warning can still show when
    /// the VM lookup returns early.
    /// </summary>
    protected override async Task BaseOnInitializedAsync()
    {
        _quota = await PackageQuotasController.GetQuota(PackageId, QuotaUi.Replication);
        
        var packageVm = await VirtualMachinesController.GetVirtualMachineItem(Id);
        // Without a Hyper-V VM id nothing else can be loaded. The fields keep their initial
        // values, so _vm stays null and the status row with its buttons is not rendered.
        if (packageVm?.VirtualMachineId is null)
        {
            return;
        }
        
        var replicaInfo = await VirtualMachinesController.GetReplicationInfo(Id);
        _vmReplicaInfo = replicaInfo ?? new ReplicationDetailInfoUi();

        // ServiceId and VirtualMachineId come from the package item loaded above.
        _vm = await VirtualMachinesController.GetVirtualMachineExtendedInfo(packageVm.ServiceId, packageVm.VirtualMachineId);

        // Disk paths become checklist items. The conditional Select yields null when Disks is
        // null, leaving _disks null.
        _disks = _vm.Disks?.Select(d => new CheckBoxListItem<string>
        {
            Value = d.Path,
            Label = d.Path
        }).ToArray();

        var replica = await VirtualMachinesController.GetReplication(Id);
        // The null result is kept as a flag before it is swapped for an empty model, because the
        // UI branches on whether a replication existed.
        _replicaIsNull = replica is null;
        _vmReplica = replica ?? new VmReplicationUi();
        // Fills the disks to replicate from all current VM disk paths, replacing any value in the
        // loaded replication. Null paths become empty strings, and a null disk list gives an empty
        // array. For a new replication every disk therefore starts checked.
        _vmReplica.VhdToReplicate = _vm.Disks?.Select(x => x.Path ?? string.Empty).ToArray() ?? [];
        // A missing frequency defaults to Seconds30 so the frequency dropdown always has a value.
        _vmReplica.ReplicaFrequency ??= ReplicaFrequencyUi.Seconds30;
        _replicationEnabled = !_replicaIsNull;

        // Derives the radio choice and the VSS flag from the loaded numbers.
        // AdditionalRecoveryPoints 0 means latest only. Any other value, for example 24, selects
        // additional points, and VSS is on when VssSnapshotFrequencyHour is non-zero, for example
        // 4. With no replication, both keep their defaults.
        if (!_replicaIsNull)
        {
            if (_vmReplica.AdditionalRecoveryPoints == 0)
            {
                _recoveryPoints = RecoveryPoints.LatestRecoveryPointOnly;
            }
            else
            {
                _recoveryPoints = RecoveryPoints.AdditionalRecoveryPoints;
                _volumeShadowCopyService = _vmReplica.VssSnapshotFrequencyHour != 0;
            }
        }

        var serverName = await VirtualMachinesController.GetServiceSettingServerName(packageVm.ServiceId);
        _computerName = serverName;
        // Certificates are requested only when the server name is non-null. Otherwise
        // _certificates stays null.
        if (_computerName is not null)
        {
            var certificates = await VirtualMachinesController.GetCertificates(packageVm.ServiceId, _computerName);
            // Each dropdown key is the thumbprint, and a null title shows as an empty label.
            _certificates = certificates.Select(x => new DropdownItem<string>(
                x.Thumbprint, x.Title ?? string.Empty)).ToArray();
        }
    }

    /// <summary>
    /// Shows the localized NA text for null or empty values.
    /// </summary>
    private string GetText(string value) => string.IsNullOrEmpty(value) ? this.Localize("NA") : value;
    
    /// <summary>
    /// Opens the details modal through the captured reference, which NotNull guards.
    /// </summary>
    private async Task Details()
    {
        await _modal.NotNull().OpenDialog();
    }

    /// <summary>
    /// Pauses replication, shows a success toast and reloads the VM so the buttons swap. If the
    /// pause throws, only the error toast shows. An exception from ReloadVm is also reported with
    /// the pause error text, after the success toast.
    /// </summary>
    private async Task Pause()
    {
        try
        {
            await VirtualMachinesController.PauseReplication(Id);
            await JsHelper.ToastSuccess(Js, this.Localize("VpsPauseReplicationSuccess"));
            await ReloadVm();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, this.Localize("VpsPauseReplicationError"));
        }
    }

    /// <summary>
    /// Resume follows the same order as Pause: controller call, success toast, then VM reload, with
    /// the same error handling.
    /// </summary>
    private async Task Resume()
    {
        try
        {
            await VirtualMachinesController.ResumeReplication(Id);
            await JsHelper.ToastSuccess(Js, this.Localize("VpsResumeReplicationSuccess"));
            await ReloadVm();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, this.Localize("VpsResumeReplicationError"));
        }
    }

    /// <summary>
    /// Reloads the VM details after a pause or resume, so the Pause and Resume buttons follow the
    /// new replication state.
    /// </summary>
    private async Task ReloadVm()
    {
        var packageVm = await VirtualMachinesController.GetVirtualMachineItem(Id);
        if (packageVm?.VirtualMachineId is not null)
        {
            _vm = await VirtualMachinesController.GetVirtualMachineExtendedInfo(packageVm.ServiceId, packageVm.VirtualMachineId);
        }
    }
    
    /// <summary>
    /// Valid-submit handler of the form. The checkbox state at submit time picks the action, so
    /// unchecking Enable and pressing Update disables replication.
    /// </summary>
    private async Task Update()
    {
        if (_replicationEnabled)
        {
            await SetReplication();
        }
        else
        {
            await DisableReplication();
        }
    }
    
    /// <summary>
    /// Disables replication and reports the outcome with a toast. No page state is changed here.
    /// </summary>
    private async Task DisableReplication()
    {
        try
        {
            await VirtualMachinesController.DisableVmReplication(Id);
            await JsHelper.ToastSuccess(Js, this.Localize("VpsDisableReplicationSuccess"));
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, this.Localize("VpsDisableReplicationError"));
        }
    }
    
    /// <summary>
    /// Normalizes the model from the UI-only choices before sending it, so values typed into fields
    /// that are now hidden are not sent.
    /// </summary>
    private async Task SetReplication()
    {
        try
        {
            // For example, with latest-only selected while the model still holds 24 additional
            // points and 4 VSS hours, both are sent as 0.
            if (_recoveryPoints == RecoveryPoints.LatestRecoveryPointOnly)
            {
                _vmReplica.AdditionalRecoveryPoints = 0;
            }
            // VSS frequency is zeroed when latest-only is selected or VSS is unchecked. With
            // additional points and VSS on, the entered hours are kept.
            if (_recoveryPoints == RecoveryPoints.LatestRecoveryPointOnly || !_volumeShadowCopyService)
            {
                _vmReplica.VssSnapshotFrequencyHour = 0;
            }
            // The model is changed in place before the call, so the form shows the zeroed values
            // even if the call fails.
            await VirtualMachinesController.SetVmReplication(Id, _vmReplica);
            await JsHelper.ToastSuccess(Js, this.Localize("VpsSetReplicationSuccess"));
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, this.Localize("VpsSetReplicationError"));
        }
    }

    /// <summary>
    /// Formats successful cycles over successful plus missed. For example, 9 successful and 1
    /// missed gives "9 out of 10 (90%)". A total of 0 or less shows NA, which also avoids dividing
    /// by zero, and a null info gives an empty string.
    /// </summary>
    private string GetSuccessfulReplicationCycles(ReplicationDetailInfoUi? vmReplicaInfo)
    {
        if (vmReplicaInfo is not null)
        {
            var total = vmReplicaInfo.SuccessfulReplications + vmReplicaInfo.MissedReplicationCount;
            if (total <= 0)
            {
                return this.Localize("NA");
            }
            return $"{vmReplicaInfo.SuccessfulReplications} out of {total} ({Convert.ToInt32(100 * vmReplicaInfo.SuccessfulReplications / total)}%)";
        }

        return string.Empty;
    }

    /// <summary>
    /// DateTime.MinValue marks a sync time that was never set. Other values use the current
    /// culture's general "G" date/time pattern.
    /// </summary>
    private string GetLastSynchronizedText() =>
        _vmReplicaInfo.LastSynhronizedAt == DateTime.MinValue
            ? this.Localize("NA")
            : _vmReplicaInfo.LastSynhronizedAt.ToString("G");

    /// <summary>
    /// Rendered by hand with RenderTreeBuilder. Sequence numbers are literal constants per call
    /// site, which Blazor's diffing uses to match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceVPS2016_VpcReplication);
        builder.AddComponentParameter(2, "ContainerClass", "");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        // Shared tab strip for the edit tabs, with Replication marked as active.
        builder.OpenComponent<EditTabs>(0);
        builder.AddComponentParameter(1, "ActiveTab", Tabs.Replication);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "Id", Id);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "my-4");

        // While IsLoading is true only the spinner renders, so none of the loaded fields are read.
        if (IsLoading)
        {
            builder.OpenComponent<Spinner>(6);
            builder.CloseComponent();
        }
        else
        {
            // Same condition as the negation of QuotaAvailable. A missing or exhausted quota shows
            // the warning, and the configuration panel below is hidden.
            if (_quota is null || _quota.QuotaExhausted)
            {
                builder.OpenComponent<Alert>(7);
                builder.AddComponentParameter(8, "Style", AlertStyle.Warning);
                builder.AddComponentParameter(9, "ChildContent", Text(this.Localize("VpsQuotaReplicationEnabled")));
                builder.CloseComponent();
            }

            // The status row is shown only for an existing replication whose VM info loaded.
            if (!_replicaIsNull && _vm is not null)
            {
                AddReadOnlyField(builder, 10, () => _vmReplicaInfo.Health, GetText(_vmReplicaInfo.Health.Localize()));
                // Passing null for visibility leaves the Details button at Button's default
                // Visible value.
                AddButton(builder, 11, "fas fa-info", Details, null, "Details");
                // Pause is visible unless replication is suspended, and Resume only when it is, so
                // exactly one of the two shows.
                AddButton(builder, 12, "fas fa-pause", Pause, _vm.ReplicationState != ReplicationStateUi.Suspended, "Pause");
                AddButton(builder, 13, "fas fa-play", Resume, _vm.ReplicationState == ReplicationStateUi.Suspended, "Resume");
            }

            // The panel is always added, and its Visible parameter follows the quota.
            builder.OpenComponent<CollapsedPanel>(14);
            builder.AddComponentParameter(15, "Visible", QuotaAvailable);
            builder.AddComponentParameter(16, "Header", Text(this.Localize("ReplicationConfiguration")));
            builder.AddComponentParameter(17, "Body", (RenderFragment)BuildConfigurationForm);
            builder.CloseComponent();

            builder.OpenComponent<ModalDialog>(18);
            builder.AddComponentParameter(19, "ShowOkButton", false);
            builder.AddComponentParameter(20, "Header", Text(this.Localize("ReplicationDetails")));
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)BuildDetails);
            // Stores the modal instance so Details can open it.
            builder.AddComponentReferenceCapture(22, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void BuildConfigurationForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PortalEditForm>(0);
        builder.AddComponentParameter(1, "Model", _vmReplica);
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Update));
        // The EditContext argument is ignored; the fields read the component's own state instead.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(_ => BuildConfigurationFields));
        builder.CloseComponent();
    }

    private void BuildConfigurationFields(RenderTreeBuilder builder)
    {
        // Toggling Enable re-renders the form, showing or hiding every replication field below.
        // The submit button always remains.
        AddCheckBox(builder, 0, "EnableReplication", _replicationEnabled, value => _replicationEnabled = value);

        if (_replicationEnabled)
        {
            AddReadOnlyField(builder, 1, () => _vmReplicaInfo.PrimaryServerName, GetText(_vmReplicaInfo.PrimaryServerName));
            AddReadOnlyField(builder, 2, () => _vmReplicaInfo.ReplicaServerName, GetText(_vmReplicaInfo.ReplicaServerName));
            // Uses GetLastSynchronizedText so an unset sync time shows NA.
            AddReadOnlyField(builder, 3, () => _vmReplicaInfo.LastSynhronizedAt, GetLastSynchronizedText());

            if (_disks is not null)
            {
                // The disk field appears only when the VM returned a disk list.
                AddField(builder, 4, () => _vmReplica.VhdToReplicate, BuildDisks);
            }

            AddField(builder, 5, () => _vmReplica.Thumbprint, BuildThumbprint);
            AddField(builder, 6, () => _vmReplica.ReplicaFrequency, BuildReplicaFrequency);

            builder.OpenComponent<EditorWithLabel>(7);
            builder.AddComponentParameter(8, "Label", this.Localize("AdditionalRecoveryPoints"));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildRecoveryPoints);
            builder.CloseComponent();

            // The hours inputs show only when additional recovery points are selected. Switching
            // to latest only hides them but keeps their values in the model until SetReplication
            // zeros them.
            if (_recoveryPoints == RecoveryPoints.AdditionalRecoveryPoints)
            {
                AddField(builder, 10, () => _vmReplica.AdditionalRecoveryPoints,
                    content => AddHoursInput(content, _vmReplica.AdditionalRecoveryPoints, value => _vmReplica.AdditionalRecoveryPoints = value));

                AddCheckBox(builder, 11, "VolumeShadowCopyService", _volumeShadowCopyService, value => _volumeShadowCopyService = value);

                // The VSS hours field also shows when a stored non-zero frequency exists, even
                // with the checkbox off. SetReplication still sends 0 in that case.
                if (_vmReplica.VssSnapshotFrequencyHour != 0 || _volumeShadowCopyService)
                {
                    AddField(builder, 12, () => _vmReplica.VssSnapshotFrequencyHour,
                        content => AddHoursInput(content, _vmReplica.VssSnapshotFrequencyHour, value => _vmReplica.VssSnapshotFrequencyHour = value));
                }
            }
        }

        // The submit button renders regardless of the checkbox, which is how disabling is
        // submitted.
        builder.OpenComponent<Button>(13);
        builder.AddComponentParameter(14, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(15, "Type", ButtonType.Submit);
        builder.AddComponentParameter(16, "ChildContent", Text(this.Localize("Update")));
        builder.CloseComponent();
    }

    /// <summary>
    /// For an existing replication the disks are listed read-only as paragraphs. For a new one they
    /// are an editable checklist bound to VhdToReplicate.
    /// </summary>
    private void BuildDisks(RenderTreeBuilder builder)
    {
        if (!_replicaIsNull)
        {
            // _disks is not null here, because the disk field is only added when it is set.
            foreach (var disk in _disks!)
            {
                // A disk is listed when its path matches one in VhdToReplicate, ignoring case.
                // Because the list was filled from all VM disks on load, each disk with a non-null
                // path is listed.
                var selected = _vmReplica.VhdToReplicate?.Any(path =>
                    string.Equals(path, disk.Value, StringComparison.OrdinalIgnoreCase)) ?? false;
                if (selected)
                {
                    builder.OpenElement(0, "p");
                    builder.AddContent(1, disk.Value);
                    builder.CloseElement();
                }
            }
            return;
        }

        builder.OpenComponent<CheckBoxList<string>>(2);
        builder.AddComponentParameter(3, "Items", _disks);
        builder.AddComponentParameter(4, "ItemClass", "d-block");
        builder.AddComponentParameter(5, "SelectedItems", _vmReplica.VhdToReplicate);
        // Each checklist change replaces the whole array in the model.
        builder.AddComponentParameter(6, "SelectedItemsChanged",
            EventCallback.Factory.Create<string[]>(this, value => _vmReplica.VhdToReplicate = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows a dropdown of the loaded certificates when the server name is non-empty, and otherwise
    /// a text box for typing a thumbprint. Both write to the model's Thumbprint.
    /// </summary>
    private void BuildThumbprint(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrEmpty(_computerName))
        {
            builder.OpenComponent<Dropdown<string>>(0);
            builder.AddComponentParameter(1, "Items", _certificates);
            builder.AddComponentParameter(2, "SelectedKey", _vmReplica.Thumbprint);
            builder.AddComponentParameter(3, "SelectedKeyChanged",
                EventCallback.Factory.Create<string>(this, value => _vmReplica.Thumbprint = value));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<TextInput<string>>(4);
        builder.AddComponentParameter(5, "Value", _vmReplica.Thumbprint);
        builder.AddComponentParameter(6, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => _vmReplica.Thumbprint = value));
        builder.CloseComponent();
    }

    private void BuildReplicaFrequency(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownEnum<ReplicaFrequencyUi>>(0);
        builder.AddComponentParameter(1, "Value", _vmReplica.ReplicaFrequency);
        // The callback takes a nullable value to match the nullable ReplicaFrequency property it
        // writes.
        builder.AddComponentParameter(2, "ValueChanged",
            EventCallback.Factory.Create<ReplicaFrequencyUi?>(this, value => _vmReplica.ReplicaFrequency = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Radio buttons bound to the UI-only _recoveryPoints. Changing the choice re-renders the form
    /// and shows or hides the hours fields.
    /// </summary>
    private void BuildRecoveryPoints(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadioEnum<RecoveryPoints>>(0);
        builder.AddComponentParameter(1, "SelectedItem", _recoveryPoints);
        builder.AddComponentParameter(2, "SelectedItemChanged",
            EventCallback.Factory.Create<RecoveryPoints>(this, value => _recoveryPoints = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the details modal: raw replica fields first, then the statistics and pending panels.
    /// Unlike the status row, these values are shown without NA substitution.
    /// </summary>
    private void BuildDetails(RenderTreeBuilder builder)
    {
        AddReadOnlyField(builder, 0, () => _vmReplicaInfo.State, _vmReplicaInfo.State);
        AddReadOnlyField(builder, 1, () => _vmReplicaInfo.Mode, _vmReplicaInfo.Mode);
        AddReadOnlyField(builder, 2, () => _vmReplicaInfo.PrimaryServerName, _vmReplicaInfo.PrimaryServerName);
        AddReadOnlyField(builder, 3, () => _vmReplicaInfo.ReplicaServerName, _vmReplicaInfo.ReplicaServerName);
        AddReadOnlyField(builder, 4, () => _vmReplicaInfo.Health, _vmReplicaInfo.Health);
        // This second Health row adds HealthDetails as help text under the value.
        AddReadOnlyField(builder, 5, () => _vmReplicaInfo.Health, _vmReplicaInfo.Health, details =>
        {
            details.OpenElement(0, "span");
            details.AddAttribute(1, "class", "help-block");
            details.AddContent(2, _vmReplicaInfo.HealthDetails);
            details.CloseElement();
        });

        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddComponentParameter(7, "Visible", QuotaAvailable);
        // The header appends the span between FromTime and ToTime, made positive with Duration and
        // formatted as days:hours:minutes. For example, 1 day 2 hours 5 minutes gives "1:2:5".
        builder.AddComponentParameter(8, "Header", Text(this.Localize("StatisticForPast")
            + $"{(_vmReplicaInfo.ToTime - _vmReplicaInfo.FromTime).Duration():d\\:h\\:m}"));
        builder.AddComponentParameter(9, "Body", (RenderFragment)(body =>
        {
            AddReadOnlyField(body, 0, () => _vmReplicaInfo.FromTime, _vmReplicaInfo.FromTime);
            AddReadOnlyField(body, 1, () => _vmReplicaInfo.ToTime, _vmReplicaInfo.ToTime);
            AddReadOnlyField(body, 2, () => _vmReplicaInfo.AverageSize, _vmReplicaInfo.AverageSize);
            AddReadOnlyField(body, 3, () => _vmReplicaInfo.MaximumSize, _vmReplicaInfo.MaximumSize);
            AddReadOnlyField(body, 4, () => _vmReplicaInfo.AverageLatency, _vmReplicaInfo.AverageLatency);
            AddReadOnlyField(body, 5, () => _vmReplicaInfo.Errors, _vmReplicaInfo.Errors);

            body.OpenComponent<EditorWithLabel>(6);
            body.AddComponentParameter(7, "Label", this.Localize("SuccessfulReplicationCycles"));
            // The cycles text goes through GetSuccessfulReplicationCycles for the "x out of y"
            // form.
            body.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
                AddReadOnlyText(content, 0, GetSuccessfulReplicationCycles(_vmReplicaInfo))));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(10);
        builder.AddComponentParameter(11, "Visible", QuotaAvailable);
        builder.AddComponentParameter(12, "Header", Text(this.Localize("PendingReplication")));
        builder.AddComponentParameter(13, "Body", (RenderFragment)(body =>
        {
            AddReadOnlyField(body, 0, () => _vmReplicaInfo.PendingSize, _vmReplicaInfo.PendingSize);
            AddReadOnlyField(body, 1, () => _vmReplicaInfo.LastSynhronizedAt, GetLastSynchronizedText());
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each helper opens a region, which gives it its own sequence space, so the inner numbers can
    /// repeat across calls without clashing.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string iconClass, Func<Task> onClick, bool? visible, string textKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "IconClass", iconClass);
        builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, onClick));
        if (visible.HasValue)
        {
            builder.AddComponentParameter(3, "Visible", visible.Value);
        }
        builder.AddComponentParameter(4, "ChildContent", Text(this.Localize(textKey)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The checked value is captured when the fragment is built. Each change calls setValue, and
    /// the next render passes the new value back in.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<CheckBox>(0);
            group.AddComponentParameter(1, "Label", this.Localize(labelKey));
            group.AddComponentParameter(2, "Checked", value);
            group.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            group.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Numeric hours input with a localized Hours suffix. The value and setter are passed in, so
    /// the same helper serves both recovery points and VSS frequency.
    /// </summary>
    private void AddHoursInput(RenderTreeBuilder builder, int value, Action<int> setValue)
    {
        builder.OpenComponent<TrailingTextWrapper>(0);
        builder.AddComponentParameter(1, "Text", this.Localize("Hours"));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<NumberInput<int>>(0);
            input.AddComponentParameter(1, "Value", value);
            input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            input.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The lambda is received as an expression tree and not run here; it is handed to
    /// EditorWithLabelFor as For to identify the model member.
    /// </summary>
    private static void AddField<TField>(RenderTreeBuilder builder, int sequence, Expression<Func<TField>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TField>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows the value in a read-only text input followed by the optional details. AddContent with
    /// a null fragment adds nothing.
    /// </summary>
    private static void AddReadOnlyField<TField, TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TField>> field, TValue value, RenderFragment? details = null)
    {
        AddField(builder, sequence, field, content =>
        {
            AddReadOnlyText(content, 0, value);
            content.AddContent(1, details);
        });
    }

    /// <summary>
    /// Generic so the text input receives the value in its own type, such as a DateTime or a
    /// number, rather than a preformatted string.
    /// </summary>
    private static void AddReadOnlyText<TValue>(RenderTreeBuilder builder, int sequence, TValue value)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TextInput<TValue>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ReadOnly", true);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Turns a string into a fragment for ChildContent and Header parameters that take a
    /// RenderFragment.
    /// </summary>
    private static RenderFragment Text(string text) => builder => builder.AddContent(0, text);
}
