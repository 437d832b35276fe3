/*
 * Renders the settings form for a scheduled audit-log migration task and moves its three settings
 * between the form fields and the base class's parameter array. SetParameters reads values through
 * the base helpers, puts defaults in place of blank or out-of-range ones and asks for a re-render.
 * BuildRenderTree then shows either a completion alert alone, or a warning alert followed by
 * editors bound two-way to the fields. GetParameters packs the current field values back up. The
 * fields are the only state these paths share, and their initial values fill the form before any
 * parameters are loaded.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
public class MigrateAuditLog : ScheduleTaskBase
{
    /// <summary>
    /// Set only from the completed parameter in SetParameters; when true, the render shows the
    /// completion alert and no editors.
    /// </summary>
    private bool _isCompleted;
    /// <summary>
    /// These initial values match the fallbacks SetParameters applies, so a new schedule and a
    /// blank or invalid stored value show the same defaults.
    /// </summary>
    private string _dbSuffix = "_AuditLog";
    private int _batchSize = 5000;
    private int _batchPauseMs = 2000;

    /// <summary>
    /// Keys passed to the base parameter helpers; the completed key is read in SetParameters but
    /// never written back by GetParameters.
    /// </summary>
    private const string CompletedKey = "_COMPLETED";
    private const string DbSuffix = "DB_SUFFIX";

    private const string BatchSize = "BATCH_SIZE";
    private const string BatchPauseMs = "BATCH_PAUSE_MS";

    public override string TaskId => "SCHEDULE_TASK_MIGRATE_AUDIT_LOG_SEPARATE_DB";
    public override bool AllowSetParrametersForNewSchedule => true;

    /// <summary>
    /// The integers passed to the builder are sequence numbers the renderer uses to match frames
    /// between renders; each must stay fixed and unique within this method, so added frames need
    /// new numbers rather than a renumbering.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The early return inside this branch ends rendering after the completion alert, so the
        // three editors below appear only in the warning state.
        if (_isCompleted)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "alert alert-danger");
            __builder.AddAttribute(2, "role", "alert");

            __builder.OpenElement(3, "strong");
            // Each piece of visible text is looked up by resource key through LocalizationHelper
            // for this component type.
            __builder.AddContent(4, LocalizationHelper.Localize<MigrateAuditLog>(this, "Completed_Title"));
            __builder.CloseElement();

            __builder.AddMarkupContent(5, "\r\n        ");
            __builder.AddContent(6, LocalizationHelper.Localize<MigrateAuditLog>(this, "Completed_Body"));

            __builder.CloseElement();
            return;
        }
        else
        {
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "alert alert-warning");
            __builder.AddAttribute(9, "role", "alert");

            __builder.OpenElement(10, "strong");
            __builder.AddContent(11, LocalizationHelper.Localize<MigrateAuditLog>(this, "Warning_Title"));
            __builder.CloseElement();

            // Unlike the completion alert, the warning puts a line break between its title and its
            // body.
            __builder.AddMarkupContent(12, "<br>\r\n        ");
            __builder.AddContent(13, LocalizationHelper.Localize<MigrateAuditLog>(this, "Warning_Body"));

            __builder.CloseElement();
        }
    // Each of the three editor groups wraps one input and a localized note inside a labelled form
    // group.
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(14);
    __builder.AddComponentParameter(15, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MigrateAuditLog>(this, "DbSuffix")));
    __builder.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<TextInput<string>>(17);
        __builder2.AddComponentParameter(18, "Value", _dbSuffix);
        // The callback writes the typed value straight into the field, which gives two-way
        // binding; the trailing field argument only fixes the callback's value type.
        __builder2.AddComponentParameter(19, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => 
                                                            _dbSuffix = __value
        , 
                                                                                          _dbSuffix
        )));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(20, "\r\n        ");
        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Note>(21);
        __builder2.AddComponentParameter(22, "Text", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MigrateAuditLog>(this, "DbSuffix_Note")));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(23);
    __builder.AddComponentParameter(24, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MigrateAuditLog>(this, "BatchSize")));
    __builder.AddAttribute(25, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<NumberInput<int>>(26);
        // The 100 to 50000 range limits what the user can enter here; values loaded in
        // SetParameters are only checked for being positive, so a stored 50 is kept as is.
        __builder2.AddComponentParameter(27, "Min", 100);
        __builder2.AddComponentParameter(28, "Max", 50000);
        __builder2.AddComponentParameter(29, "Value", _batchSize);
        __builder2.AddComponentParameter(30, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => 
                                                                                                         _batchSize = __value
        , 
                                                                                                                    _batchSize
        )));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(31, "\r\n        ");
        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Note>(32);
        __builder2.AddComponentParameter(33, "Text", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MigrateAuditLog>(this, "BatchSize_Note")));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(34);
    __builder.AddComponentParameter(35, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MigrateAuditLog>(this, "BatchPauseMs")));
    __builder.AddAttribute(36, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<NumberInput<int>>(37);
        // A pause of zero is accepted here, and SetParameters also keeps it, because it resets
        // only negative values.
        __builder2.AddComponentParameter(38, "Min", 0);
        __builder2.AddComponentParameter(39, "Max", 60000);
        __builder2.AddComponentParameter(40, "Value", _batchPauseMs);
        __builder2.AddComponentParameter(41, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => 
                                                                                                            _batchPauseMs = __value
        , 
                                                                                                                         _batchPauseMs
        )));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(42, "\r\n        ");
        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Note>(43);
        __builder2.AddComponentParameter(44, "Text", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<MigrateAuditLog>(this, "BatchPauseMs_Note")));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
}

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The base call runs first so that the Set...Parameter helpers below read from the newly
        // supplied array.
        base.SetParameters(parameters);
        _isCompleted = SetBooleanParameter(CompletedKey);
        var dbSuffix = SetStringParameter(DbSuffix);
        // A null, empty or whitespace-only value such as "  " falls back to "_AuditLog"; any other
        // text is kept exactly as given.
        _dbSuffix = string.IsNullOrWhiteSpace(dbSuffix) ? "_AuditLog" : dbSuffix;
        _batchSize = SetIntegerParameter(BatchSize);
        _batchPauseMs = SetIntegerParameter(BatchPauseMs);
        // A batch size of zero or less becomes 5000, for example a stored -1 shows as 5000.
        if (_batchSize <= 0)
        {
            _batchSize = 5000;
        }

        // Only negative pauses become 2000; a stored 0 stays 0.
        if (_batchPauseMs < 0)
        {
            _batchPauseMs = 2000;
        }

        // Requests a re-render so the choice of alert and the editor values reflect the loaded
        // parameters.
        StateHasChanged();
    }
    
    /// <summary>
    /// Returns exactly three entries built from the current fields, in the order batch size, pause,
    /// suffix; the completed flag is not among them.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var batchSizeParm = GetParameter(_batchSize, BatchSize);
        var batchPauseParm = GetParameter(_batchPauseMs, BatchPauseMs);
        var dbSuffixParm = GetParameter(_dbSuffix, DbSuffix);
        return new[] { batchSizeParm, batchPauseParm, dbSuffixParm };
    }
}
