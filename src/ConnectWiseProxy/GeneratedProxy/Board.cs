using ConnectWiseProxy.GeneratedProxy;


#nullable enable
// Generated code - edits will be overwritten

// Warnings for syntax errors
#pragma warning disable CS1570
#pragma warning disable CS1587
#pragma warning disable CS1734
#pragma warning disable CS1570
#pragma warning disable CS1587
#pragma warning disable CS1591
#pragma warning disable CS1734
#pragma warning disable CS8073
#pragma warning disable CS3016

namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>
    /// Board defines all the attributes of a board. This includes booleans for if a ticket or project should
    /// be allowed, the email information shown to users of the board, auto-assignment capabilities, billing,
    /// templates to be used for different types of automatic emails, etc. Billing options, Discussions
    /// Automatic Email, Email Connector settings, Resolution Automatic Email, Ticket and Resource Automatic
    /// Email, Bill as a block of time, billable percentage calculations, Discussion automatic emails,
    /// Internal Analysis and Resolution section sorting and internal and resolution discussion closed loop.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Board
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;


        /// <summary>
        /// System Location Reference for all CompanyLocations
        /// **Required when Location.Id is not entered**
        /// </summary>
        [Newtonsoft.Json.JsonProperty("location", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public SystemLocationReference Location { get; set; } = new SystemLocationReference();
        
        /// <summary>
        /// System Department Reference that defines what system department is related to.
        /// **Required when Department.Id is not entered**
        /// </summary>
        [Newtonsoft.Json.JsonProperty("department", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public SystemDepartmentReference Department { get; set; } = new SystemDepartmentReference();
        
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("inactiveFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("signOffTemplate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceSignoffReference SignOffTemplate { get; set; }

        [Newtonsoft.Json.JsonProperty("sendToContactFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SendToContactFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("contactTemplate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceEmailTemplateReference ContactTemplate { get; set; }

        [Newtonsoft.Json.JsonProperty("sendToResourceFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SendToResourceFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("resourceTemplate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceEmailTemplateReference ResourceTemplate { get; set; }

        [Newtonsoft.Json.JsonProperty("projectFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("showDependenciesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ShowDependenciesFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("showEstimatesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ShowEstimatesFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("boardIcon", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DocumentReference BoardIcon { get; set; }

        [Newtonsoft.Json.JsonProperty("billTicketsAfterClosedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillTicketsAfterClosedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("billTicketSeparatelyFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillTicketSeparatelyFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("billUnapprovedTimeExpenseFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillUnapprovedTimeExpenseFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("overrideBillingSetupFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OverrideBillingSetupFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("dispatchMember", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference DispatchMember { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceManagerMember", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference ServiceManagerMember { get; set; }

        [Newtonsoft.Json.JsonProperty("dutyManagerMember", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference DutyManagerMember { get; set; }

        [Newtonsoft.Json.JsonProperty("oncallMember", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference OncallMember { get; set; }

        [Newtonsoft.Json.JsonProperty("workRole", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkRoleReference WorkRole { get; set; }

        [Newtonsoft.Json.JsonProperty("workType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference WorkType { get; set; }

        [Newtonsoft.Json.JsonProperty("billTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardBillTime? BillTime { get; set; }

        [Newtonsoft.Json.JsonProperty("billExpense", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardBillExpense? BillExpense { get; set; }

        [Newtonsoft.Json.JsonProperty("billProduct", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardBillProduct? BillProduct { get; set; }

        [Newtonsoft.Json.JsonProperty("autoCloseStatus", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceStatusReference AutoCloseStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("autoAssignNewTicketsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoAssignNewTicketsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("autoAssignNewECTicketsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoAssignNewECTicketsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("autoAssignNewPortalTicketsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoAssignNewPortalTicketsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("discussionsLockedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DiscussionsLockedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeEntryLockedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeEntryLockedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("notifyEmailFrom", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NotifyEmailFrom { get; set; }

        [Newtonsoft.Json.JsonProperty("notifyEmailFromName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NotifyEmailFromName { get; set; }

        [Newtonsoft.Json.JsonProperty("closedLoopDiscussionsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedLoopDiscussionsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("closedLoopResolutionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedLoopResolutionFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("closedLoopInternalAnalysisFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedLoopInternalAnalysisFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeEntryDiscussionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeEntryDiscussionFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeEntryResolutionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeEntryResolutionFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeEntryInternalAnalysisFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeEntryInternalAnalysisFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("problemSort", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardProblemSort? ProblemSort { get; set; }

        [Newtonsoft.Json.JsonProperty("resolutionSort", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardResolutionSort? ResolutionSort { get; set; }

        [Newtonsoft.Json.JsonProperty("internalAnalysisSort", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardInternalAnalysisSort? InternalAnalysisSort { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorAllowReopenClosedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailConnectorAllowReopenClosedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorReopenStatus", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceStatusReference EmailConnectorReopenStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorReopenResourcesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailConnectorReopenResourcesFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorNewTicketNoMatchFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailConnectorNewTicketNoMatchFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorNeverReopenByDaysFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailConnectorNeverReopenByDaysFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorReopenDaysLimit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? EmailConnectorReopenDaysLimit { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorNeverReopenByDaysClosedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailConnectorNeverReopenByDaysClosedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("emailConnectorReopenDaysClosedLimit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? EmailConnectorReopenDaysClosedLimit { get; set; }

        [Newtonsoft.Json.JsonProperty("useMemberDisplayNameFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UseMemberDisplayNameFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("sendToCCFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SendToCCFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("autoAssignTicketOwnerFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoAssignTicketOwnerFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("autoAssignLimitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoAssignLimitFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("autoAssignLimitAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AutoAssignLimitAmount { get; set; }

        [Newtonsoft.Json.JsonProperty("closedLoopAllFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedLoopAllFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("percentageCalculation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardPercentageCalculation? PercentageCalculation { get; set; }

        [Newtonsoft.Json.JsonProperty("allSort", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BoardAllSort? AllSort { get; set; }

        [Newtonsoft.Json.JsonProperty("markFirstNoteIssueFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MarkFirstNoteIssueFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("restrictBoardByDefaultFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictBoardByDefaultFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("sendToBundledFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SendToBundledFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}

#pragma warning restore  1591
#pragma warning restore  1573
#pragma warning restore  1572
#pragma warning restore  1570
#pragma warning restore  1587
#pragma warning restore  1734
