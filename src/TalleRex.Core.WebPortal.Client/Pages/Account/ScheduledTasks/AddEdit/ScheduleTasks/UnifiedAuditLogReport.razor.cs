/*
 * Builds the editor for the unified audit log report schedule task: an email address box, a
 * day-count input, two three-row text areas for operation and keyword filters with guidance notes
 * and a documentation link, and a remove-duplicates checkbox. Each control is bound to a private
 * field, and each change callback writes straight into that field. SetParameters loads six values
 * through the base class's typed helpers, and GetParameters returns the same six keys. A sixth
 * value, free text, has no control, so the value that is loaded is sent back unchanged. Unlike the
 * other two editors, this one sets AllowSetParrametersForNewSchedule to true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class UnifiedAuditLogReport : ScheduleTaskBase
{
    #region Local properties
    private string _emailAddressToNotify;
    /// <summary>
    /// Holds 0 until SetParameters runs. It is bound to an int number input, so it cannot be empty.
    /// </summary>
    private int _getDataStartWithinLastXDays;
    private string _filterByOperations;
    private string _filterByKeywords;
    private bool _removeDuplicates;
    /// <summary>
    /// No control in BuildRenderTree edits this field, so it changes only through SetParameters,
    /// and GetParameters writes back whatever was read.
    /// </summary>
    private string _freeText;

    /// <summary>
    /// Each key is used by both SetParameters and GetParameters, so renaming one breaks the link
    /// between the stored value and its field.
    /// </summary>
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string GetDataStartWithinLastXDays = "GET_DATA_START_WITHIN_LAST_X_DAYS";
    private const string FilterByOperations = "FILTER_BY_OPERATIONS";
    private const string FilterByKeywords = "FILTER_BY_KEYWORDS";
    private const string RemoveDuplicates = "REMOVE_DUPLICATES";
    private const string FreeText = "FREE_TEXT";
    #endregion

    public override string TaskId { get; } = "SCHEDULE_TASK_UNIFIED_AUDIT_LOG_REPORT";

    /// <summary>
    /// Overrides the base flag to true; the ticket dashboard and sync editors leave it at the base
    /// default.
    /// </summary>
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    /// <summary>
    /// The sequence numbers run from 0 to 50 as fixed literals, so new elements need fresh unique
    /// numbers rather than a renumbering of the existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "EmailAddressToNotify", null));
        builder.AddAttribute(2, "ChildContent", new RenderFragment(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(3);
            childBuilder.AddComponentParameter(4, "Value", _emailAddressToNotify);
            childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");
        builder.OpenComponent<EditorWithLabel>(7);
        builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "GetDataStartWithinLastXDays", null));
        builder.AddAttribute(9, "ChildContent", new RenderFragment(childBuilder =>
        {
            // The generic argument int matches the field's type and the Create<int> callback, so
            // the value needs no conversion in either direction.
            childBuilder.OpenComponent<NumberInput<int>>(10);
            childBuilder.AddComponentParameter(11, "Value", _getDataStartWithinLastXDays);
            childBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _getDataStartWithinLastXDays = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n\r\n");
        builder.OpenComponent<EditorWithLabel>(14);
        builder.AddComponentParameter(15, "Label", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "FilterByOperations", null));
        builder.AddAttribute(16, "ChildContent", new RenderFragment(childBuilder =>
        {
            // Rows is passed as an int? because the TextAreaInput parameter takes a nullable
            // value; the same cast is used for the keyword text area.
            childBuilder.OpenComponent<TextAreaInput>(17);
            childBuilder.AddComponentParameter(18, "Rows", (int?)3);
            childBuilder.AddComponentParameter(19, "Value", _filterByOperations);
            childBuilder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _filterByOperations = value));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(21, "\r\n    ");
            childBuilder.OpenComponent<Note>(22);
            childBuilder.AddComponentParameter(23, "Text", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "FilterByOperationsNote", null));
            // The "d-block" class puts this first note on its own line, above the example note
            // that follows it.
            childBuilder.AddComponentParameter(24, "Class", "d-block");
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(25, "\r\n    ");
            childBuilder.OpenComponent<Note>(26);
            childBuilder.AddComponentParameter(27, "Text", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "FilterByOperationsExampleNote", null));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(28, "\r\n    ");
            // The URL is fixed in code, and only the link's caption is localized.
            childBuilder.OpenComponent<LinkButton>(29);
            childBuilder.AddComponentParameter(30, "Url", "https://docs.microsoft.com/en-us/microsoft-365/compliance/search-the-audit-log-in-security-and-compliance?view=o365-worldwide#audited-activities");
            childBuilder.AddAttribute(31, "ChildContent", new RenderFragment(linkBuilder =>
            {
                linkBuilder.AddContent(32, LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "FilterByOperationsLink", null));
            }));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\r\n\r\n");
        builder.OpenComponent<EditorWithLabel>(34);
        builder.AddComponentParameter(35, "Label", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "FilterByKeywords", null));
        builder.AddAttribute(36, "ChildContent", new RenderFragment(childBuilder =>
        {
            // The keyword filter has the same three-row layout as the operations filter, with a
            // single note and no link.
            childBuilder.OpenComponent<TextAreaInput>(37);
            childBuilder.AddComponentParameter(38, "Rows", (int?)3);
            childBuilder.AddComponentParameter(39, "Value", _filterByKeywords);
            childBuilder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _filterByKeywords = value));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(41, "\r\n    ");
            childBuilder.OpenComponent<Note>(42);
            childBuilder.AddComponentParameter(43, "Text", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "FilterByKeywordsNote", null));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(44, "\r\n\r\n");
        builder.OpenComponent<FormGroup>(45);
        builder.AddAttribute(46, "ChildContent", new RenderFragment(childBuilder =>
        {
            // The checkbox is wrapped in FormGroup rather than EditorWithLabel because the
            // CheckBox displays its own label.
            childBuilder.OpenComponent<CheckBox>(47);
            childBuilder.AddComponentParameter(48, "Label", LocalizationHelper.Localize<UnifiedAuditLogReport>(this, "RemoveDuplicates", null));
            childBuilder.AddComponentParameter(49, "Checked", _removeDuplicates);
            childBuilder.AddComponentParameter(50, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _removeDuplicates = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // base.SetParameters receives the array before the typed reads, in the same order as the
        // other task editors.
        base.SetParameters(parameters);

        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _getDataStartWithinLastXDays = SetIntegerParameter(GetDataStartWithinLastXDays);
        _filterByOperations = SetStringParameter(FilterByOperations);
        _filterByKeywords = SetStringParameter(FilterByKeywords);
        _removeDuplicates = SetBooleanParameter(RemoveDuplicates);
        // The free text value is read here even though no control shows it, so that GetParameters
        // can return it unchanged.
        _freeText = SetStringParameter(FreeText);

        // Re-renders so every bound control shows the values that were just loaded.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressParameter = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var getDataStartWithinLastXDaysParameter = GetParameter(_getDataStartWithinLastXDays, GetDataStartWithinLastXDays);
        var filterByOperationsParameter = GetParameter(_filterByOperations, FilterByOperations);
        var filterByKeywordsParameter = GetParameter(_filterByKeywords, FilterByKeywords);
        var removeDuplicatesParameter = GetParameter(_removeDuplicates, RemoveDuplicates);
        // The free text value goes out exactly as SetParameters loaded it, or as null if
        // SetParameters never ran.
        var freeTextParameter = GetParameter(_freeText, FreeText);

        // Returns the six entries in the order the fields are declared, with free text last.
        return new[] 
        { 
            emailAddressParameter, 
            getDataStartWithinLastXDaysParameter, 
            filterByOperationsParameter, 
            filterByKeywordsParameter, 
            removeDuplicatesParameter, 
            freeTextParameter 
        };
    }
}
