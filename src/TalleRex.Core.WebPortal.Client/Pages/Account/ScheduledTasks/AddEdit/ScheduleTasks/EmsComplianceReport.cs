/*
 * Renders the settings form for one scheduled report task and moves its values to and from a flat
 * array of keyed parameter records. SetParameters fills the private fields from incoming records
 * through the base helpers. BuildRenderTree binds each field to an input whose change callback
 * writes the value back into that field. GetParameters packs the fields into thirteen records
 * under the same key constants. Notification groups go through the inherited NotificationGroupIds
 * rather than that array, and three inputs are shown only while their parent checkbox is ticked.
 */
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Components.FormControls;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Editor for one scheduled task type. It holds the form state in plain private fields, so the
/// state exists only between a SetParameters call and a later GetParameters call on the same
/// instance.
/// </summary>
public class EmsComplianceReport : ScheduleTaskBase
{
    /// <summary>
    /// Each key is used both by SetParameters to read a value and by GetParameters to write it.
    /// Renaming one changes which stored entry is loaded, and values saved under the old string are
    /// no longer picked up.
    /// </summary>
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string IncludeMfaReport = "INCLUDE_MFA_REPORT";
    private const string IncludeMfaReportAllUsers = "INCLUDE_MFA_REPORT_ALL_USERS";
    private const string IncludeNotJoinedOfAzureAdReport = "INCLUDE_NOT_JOINED_OF_AZURE_AD_REPORT";
    private const string IncludeIntuneNotJoinedReport = "INCLUDE_INTUNE_NOT_JOINED_REPORT";
    private const string IncludeIntuneNotCompliantReport = "INCLUDE_INTUNE_NOT_COMPLAINT_REPORT";
    private const string IncludeEmsComplianceReport = "INCLUDE_EMS_COMPLIANCE_REPORT";
    private const string BaselinePolicySyncEnabled = "BASELINE_POLICY_SYNC_ENABLED";
    private const string IncludeRiskyUsersReport = "INCLUDE_RISKY_USERS_REPORT";
    private const string GetRiskyDataStartWithinLastXDays = "GET_RISKY_DATA_START_WITHIN_LAST_X_DAYS";
    private const string IncludeSecurityRecommendationsReport = "INCLUDE_SECURITY_RECOMMENDATIONS_REPORT";
    private const string IncludeIncidentsReport = "INCLUDE_INCIDENTS_REPORT";
    private const string IncludeAiSecurityAnalysis = "INCLUDE_AI_SECURITY_ANALYSIS";


    /// <summary>
    /// Fixed task identifier, set once at construction and exposed read-only through the base
    /// override.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_USERS_MFA_REPORT";
    /// <summary>
    /// Nullable because the string helper's result is assigned unchanged, and the text input can
    /// write any string back, including an empty one.
    /// </summary>
    private string? _emailAddressToNotify;
    /// <summary>
    /// Besides its own report flag, this field decides on each render whether the all-users
    /// checkbox below it is shown.
    /// </summary>
    private bool _includeMfaReport;
    private bool _includeMfaReportAllUsers;
    private bool _includeNotJoinedOfAzureAdReport;
    private bool _includeIntuneNotJoinedReport;
    private bool _includeIntuneNotCompliantReport;
    /// <summary>
    /// Also gates the baseline policy sync checkbox in the same way that the MFA flag gates the
    /// all-users option.
    /// </summary>
    private bool _includeEmsComplianceReport;
    private bool _baselinePolicySyncEnabled;
    /// <summary>
    /// Also gates the day-count input, so _getRiskyDataStartWithinLastXDays can be edited only
    /// while this is true.
    /// </summary>
    private bool _includeRiskyUsersReport;
    /// <summary>
    /// Starts at 0 until SetParameters assigns it. The form caps entry at 999 through the input's
    /// Max, and no lower bound is passed from here.
    /// </summary>
    private int _getRiskyDataStartWithinLastXDays;
    private bool _includeSecurityRecommendationsReport;
    private bool _includeIncidentsReport;
    private bool _includeAiSecurityAnalysis;

    /// <summary>
    /// Each Open/Add call carries a sequence number tied to its position in this method, and the
    /// renderer compares those numbers between renders to match old frames with new ones. Numbers
    /// inside the conditional blocks stay fixed even when a block is skipped, so showing or hiding
    /// one option does not renumber the inputs after it. A new control needs its own unused,
    /// unchanging numbers.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        // Labels come from localization keys, not literal text, so each key must exist in the
        // resource set used by Localize.
        builder.AddComponentParameter(1, "Label", (object?)this.Localize("EmailAddressToNotify"));
        builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", (object?)_emailAddressToNotify);
            // The callback is created with this component as its receiver, so the component
            // handles the change event and re-renders after the field is assigned.
            __builder2.AddComponentParameter(5, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, __value => _emailAddressToNotify = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        // Literal line breaks between components only add whitespace to the markup and carry no
        // data.
        builder.AddMarkupContent(6, "\r\n");

        // The group selector is handed to this wrapper as child content, so whether the selector
        // appears at all depends on the wrapper and not on this method.
        builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsAuthorize>(7);
        builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(9);
            __builder2.AddComponentParameter(10, "Label", (object?)this.Localize("Label_NotificationGroups"));
            __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsSelector>(12);
                // Multiple selection means the bound value is an array of group ids rather than a
                // single id.
                __builder3.AddComponentParameter(13, "Multiple", (object)true);
                __builder3.AddComponentParameter(14, "SelectedValues", (object?)NotificationGroupIds);
                // The selector may report null, and that null is stored directly in the inherited
                // NotificationGroupIds without substitution.
                __builder3.AddComponentParameter(15, "SelectedValuesChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]?>(this, __value => NotificationGroupIds = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\r\n\r\n");
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(17);
        builder.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(19);
            __builder2.AddComponentParameter(20, "Label", (object?)this.Localize("IncludeMfaReport"));
            __builder2.AddComponentParameter(21, "Checked", (object?)_includeMfaReport);
            // Assigning this flag through the callback triggers the re-render that evaluates the
            // _includeMfaReport check below, which adds or removes the all-users option.
            __builder2.AddComponentParameter(22, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeMfaReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();

        // Hiding the option does not clear its field. For example, if all-users is ticked and the
        // MFA report is then unticked, _includeMfaReportAllUsers stays true and GetParameters
        // still emits it as true.
        if (_includeMfaReport)
        {
            // Sequence numbers 23 to 28 belong to this block whether or not it renders, and the
            // next control resumes at 29.
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(23);
            builder.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(25);
                __builder2.AddComponentParameter(26, "Label", (object?)this.Localize("IncludeMfaReportAllUsers"));
                __builder2.AddComponentParameter(27, "Checked", (object?)_includeMfaReportAllUsers);
                __builder2.AddComponentParameter(28, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeMfaReportAllUsers = __value));
                __builder2.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(29);
        builder.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(31);
            __builder2.AddComponentParameter(32, "Label", (object?)this.Localize("IncludeNotJoinedOfAzureAdReport"));
            __builder2.AddComponentParameter(33, "Checked", (object?)_includeNotJoinedOfAzureAdReport);
            __builder2.AddComponentParameter(34, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeNotJoinedOfAzureAdReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(35, "\r\n\r\n");
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(36);
        builder.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(38);
            __builder2.AddComponentParameter(39, "Label", (object?)this.Localize("IncludeIntuneNotJoinedReport"));
            __builder2.AddComponentParameter(40, "Checked", (object?)_includeIntuneNotJoinedReport);
            __builder2.AddComponentParameter(41, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeIntuneNotJoinedReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(42, "\r\n\r\n");
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(43);
        builder.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(45);
            __builder2.AddComponentParameter(46, "Label", (object?)this.Localize("IncludeIntuneNotCompliantReport"));
            __builder2.AddComponentParameter(47, "Checked", (object?)_includeIntuneNotCompliantReport);
            __builder2.AddComponentParameter(48, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeIntuneNotCompliantReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(49, "\r\n\r\n");
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(50);
        builder.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(52);
            __builder2.AddComponentParameter(53, "Label", (object?)this.Localize("IncludeEmsComplianceReport"));
            __builder2.AddComponentParameter(54, "Checked", (object?)_includeEmsComplianceReport);
            __builder2.AddComponentParameter(55, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeEmsComplianceReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();

        // Same pattern as the MFA block: _baselinePolicySyncEnabled keeps its last value while
        // hidden and is still returned by GetParameters.
        if (_includeEmsComplianceReport)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(56);
            builder.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(58);
                __builder2.AddComponentParameter(59, "Label", (object?)this.Localize("BaselinePolicySyncEnabled"));
                __builder2.AddComponentParameter(60, "Checked", (object?)_baselinePolicySyncEnabled);
                __builder2.AddComponentParameter(61, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _baselinePolicySyncEnabled = __value));
                __builder2.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(62);
        builder.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(64);
            __builder2.AddComponentParameter(65, "Label", (object?)this.Localize("IncludeRiskyUsersReport"));
            __builder2.AddComponentParameter(66, "Checked", (object?)_includeRiskyUsersReport);
            __builder2.AddComponentParameter(67, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeRiskyUsersReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();

        // The day count is editable only while the risky users flag is set, but its value is
        // loaded and returned regardless of the flag.
        if (_includeRiskyUsersReport)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(68);
            builder.AddComponentParameter(69, "Label", (object?)this.Localize("GetRiskyDataStartWithinLastXDays"));
            builder.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                // The int type argument keeps the input bound to the integer field, so no string
                // conversion happens in this method.
                __builder2.OpenComponent<NumberInput<int>>(71);
                // Upper limit on the entered number of days. The value is boxed as object because
                // component parameters are passed untyped.
                __builder2.AddComponentParameter(72, "Max", (object)999);
                __builder2.AddComponentParameter(73, "Value", (object)_getRiskyDataStartWithinLastXDays);
                __builder2.AddComponentParameter(74, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, __value => _getRiskyDataStartWithinLastXDays = __value));
                __builder2.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(75);
        builder.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(77);
            __builder2.AddComponentParameter(78, "Label", (object?)this.Localize("IncludeSecurityRecommendationsReport"));
            __builder2.AddComponentParameter(79, "Checked", (object?)_includeSecurityRecommendationsReport);
            __builder2.AddComponentParameter(80, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeSecurityRecommendationsReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(81, "\r\n\r\n");
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(82);
        builder.AddAttribute(83, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(84);
            __builder2.AddComponentParameter(85, "Label", (object?)this.Localize("IncludeIncidentsReport"));
            __builder2.AddComponentParameter(86, "Checked", (object?)_includeIncidentsReport);
            __builder2.AddComponentParameter(87, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeIncidentsReport = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(88, "\r\n\r\n");
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(89);
        builder.AddAttribute(90, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(91);
            // The label key passed here differs in wording from the field name, so a search by
            // field name will not find this key in the localization resources.
            __builder2.AddComponentParameter(92, "Label", (object?)this.Localize("IncludeAiSecurityPortfolioSummary"));
            __builder2.AddComponentParameter(93, "Checked", (object?)_includeAiSecurityAnalysis);
            __builder2.AddComponentParameter(94, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, __value => _includeAiSecurityAnalysis = __value));
            __builder2.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Loads incoming parameter records into the form fields, one keyed lookup per field. Each
    /// helper call returns the type of its target field: string for the email, int for the day
    /// count, and bool for the rest.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[]? parameters)
    {
        // The base call runs first, before any of the keyed lookups below.
        base.SetParameters(parameters);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _includeMfaReport = SetBooleanParameter(IncludeMfaReport);
        _includeMfaReportAllUsers = SetBooleanParameter(IncludeMfaReportAllUsers);
        _includeNotJoinedOfAzureAdReport = SetBooleanParameter(IncludeNotJoinedOfAzureAdReport);
        _includeIntuneNotJoinedReport = SetBooleanParameter(IncludeIntuneNotJoinedReport);
        _includeIntuneNotCompliantReport = SetBooleanParameter(IncludeIntuneNotCompliantReport);
        _includeEmsComplianceReport = SetBooleanParameter(IncludeEmsComplianceReport);
        _baselinePolicySyncEnabled = SetBooleanParameter(BaselinePolicySyncEnabled);
        _includeRiskyUsersReport = SetBooleanParameter(IncludeRiskyUsersReport);
        // The helper's integer result is stored as is, without the 999 limit applied. Only the
        // input on the form enforces that limit.
        _getRiskyDataStartWithinLastXDays = SetIntegerParameter(GetRiskyDataStartWithinLastXDays);
        _includeSecurityRecommendationsReport = SetBooleanParameter(IncludeSecurityRecommendationsReport);
        _includeIncidentsReport = SetBooleanParameter(IncludeIncidentsReport);
        _includeAiSecurityAnalysis = SetBooleanParameter(IncludeAiSecurityAnalysis);
        // The fields are assigned outside any event handler of this component, so an explicit
        // re-render request is needed before the form shows the loaded values and the dependent
        // options they unlock.
        StateHasChanged();
    }

    /// <summary>
    /// Builds one record per field, in the same order as the key constants, and returns all
    /// thirteen whether or not the related option is currently visible. The email value may be
    /// null, and the notification groups are not part of this array.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // GetParameter is called with string, bool and int values here, each paired with the
        // constant that SetParameters reads, so values saved here load back into the same fields.
        ScheduleTaskParameterInfoUi emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        ScheduleTaskParameterInfoUi includeMfaReport = GetParameter(_includeMfaReport, IncludeMfaReport);
        ScheduleTaskParameterInfoUi includeMfaReportAllUsers = GetParameter(_includeMfaReportAllUsers, IncludeMfaReportAllUsers);
        ScheduleTaskParameterInfoUi includeNotJoinedOfAzureAdReport = GetParameter(_includeNotJoinedOfAzureAdReport, IncludeNotJoinedOfAzureAdReport);
        ScheduleTaskParameterInfoUi includeIntuneNotJoinedReport = GetParameter(_includeIntuneNotJoinedReport, IncludeIntuneNotJoinedReport);
        ScheduleTaskParameterInfoUi includeIntuneNotCompliantReport = GetParameter(_includeIntuneNotCompliantReport, IncludeIntuneNotCompliantReport);
        ScheduleTaskParameterInfoUi includeEmsComplianceReport = GetParameter(_includeEmsComplianceReport, IncludeEmsComplianceReport);
        ScheduleTaskParameterInfoUi baselinePolicySyncEnabled = GetParameter(_baselinePolicySyncEnabled, BaselinePolicySyncEnabled);
        ScheduleTaskParameterInfoUi includeRiskyUsersReport = GetParameter(_includeRiskyUsersReport, IncludeRiskyUsersReport);
        ScheduleTaskParameterInfoUi getRiskyDataStartWithinLastXDays = GetParameter(_getRiskyDataStartWithinLastXDays, GetRiskyDataStartWithinLastXDays);
        ScheduleTaskParameterInfoUi includeSecurityRecommendationsReport = GetParameter(_includeSecurityRecommendationsReport, IncludeSecurityRecommendationsReport);
        ScheduleTaskParameterInfoUi includeIncidentsReport = GetParameter(_includeIncidentsReport, IncludeIncidentsReport);
        ScheduleTaskParameterInfoUi includeAiSecurityAnalysis = GetParameter(_includeAiSecurityAnalysis, IncludeAiSecurityAnalysis);
        // The array literal lists every record built above, so adding a field means adding a
        // constant, a field, a lookup in SetParameters, a GetParameter call and an entry here.
        return new[] 
        {
            emailAddressToNotify,
            includeMfaReport, 
            includeMfaReportAllUsers, 
            includeNotJoinedOfAzureAdReport,
            includeIntuneNotJoinedReport,
            includeIntuneNotCompliantReport,
            includeEmsComplianceReport,
            baselinePolicySyncEnabled,
            includeRiskyUsersReport,
            getRiskyDataStartWithinLastXDays,
            includeSecurityRecommendationsReport,
            includeIncidentsReport,
            includeAiSecurityAnalysis
        };
    }
}
