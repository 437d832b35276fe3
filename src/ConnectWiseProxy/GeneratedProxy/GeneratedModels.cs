
namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketChangeLog
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        public string? PartnerId { get; set; }

        public string? ProductInstanceId { get; set; }

        public string? Action { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("boardId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BoardId { get; set; }

        public string? BoardName { get; set; }

        public int? CompanyIdentifier { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("companyName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CompanyName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("contactId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ContactId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("contactName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ContactName { get; set; }

        public string? Impact { get; set; }

        public int? OwnerIdentifier { get; set; }

        public int? PriorityId { get; set; }

        public string? PriorityLevel { get; set; }

        public string? PriorityName { get; set; }

        public int? PrioritySort { get; set; }

        public string? ResourceList { get; set; }

        public string? Severity { get; set; }

        public string? SlaName { get; set; }

        public string? SlaStatus { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("status", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Status { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("summary", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Summary { get; set; }

        public string? TeamName { get; set; }

        public int? TicketNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("recordType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? RecordType { get; set; }

        public string? TicketOwner { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("closedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("customerUpdatedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CustomerUpdatedFlag { get; set; }

        public string? ProcessingStatus { get; set; }

        public int? ParentTicketId { get; set; }

        public int? MergedParentTicketId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketContactAuthentication
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        public int ServiceRecId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("contact", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference? Contact { get; set; }

        public string? AuthenticatedBy { get; set; }

        public string? AuthenticatedAt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketInfo
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("summary", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Summary { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("company", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference? Company { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketMerge
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<int> MergeTicketIds { get; set; } = new System.Collections.ObjectModel.Collection<int>();

        [Newtonsoft.Json.JsonPropertyAttribute("status", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public ServiceStatusReference Status { get; set; } = new ServiceStatusReference();

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketNote
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ticketId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TicketId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("text", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Text { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("detailDescriptionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DetailDescriptionFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("internalAnalysisFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InternalAnalysisFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("resolutionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ResolutionFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("issueFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IssueFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("member", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference? Member { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("contact", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference? Contact { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("customerUpdatedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CustomerUpdatedFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("processNotifications", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProcessNotifications { get; set; }

        public bool? InternalFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("externalFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExternalFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketReference
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("summary", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Summary { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketStopwatch
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("agreement", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public AgreementReference? Agreement { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("billableOption", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketStopwatchBillableOption? BillableOption { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("businessUnitId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BusinessUnitId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dateEntered", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset DateEntered { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("endTime", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset EndTime { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("internalNotes", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? InternalNotes { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("locationId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LocationId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("member", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public MemberReference Member { get; set; } = new MemberReference();

        [Newtonsoft.Json.JsonPropertyAttribute("mobileGuid", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? MobileGuid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("notes", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Notes { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("serviceStatus", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceStatusReference? ServiceStatus { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("startTime", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset StartTime { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("status", Required = Newtonsoft.Json.Required.DisallowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketStopwatchStatus? Status { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public TicketReference Ticket { get; set; } = new TicketReference();

        public System.Guid? TicketMobileGuid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("totalPauseTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TotalPauseTime { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("workRole", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkRoleReference? WorkRole { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("workType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference? WorkType { get; set; }

        public bool? ShowNotesInDiscussionFlag { get; set; }

        public bool? ShowNotesInInternalFlag { get; set; }

        public bool? ShowNotesInResolutionFlag { get; set; }

        public bool? EmailNotesToContactFlag { get; set; }

        public bool? EmailNotesToResourcesFlag { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketSync
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("name", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketSyncVendorType? VendorType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("url", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Url { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("userName", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? UserName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("password", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Password { get; set; }

        public string? Psg { get; set; }

        public bool? ProblemDescriptionFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("internalAnalysisFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InternalAnalysisFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("resolutionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ResolutionFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("integratorLogin", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public IntegratorLoginReference IntegratorLogin { get; set; } = new IntegratorLoginReference();

        [Newtonsoft.Json.JsonPropertyAttribute("company", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public CompanyReference Company { get; set; } = new CompanyReference();
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TicketTask
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ticketId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TicketId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("notes", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Notes { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("closedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedFlag { get; set; }

        public int? Priority { get; set; }

        public ScheduleEntryReference? Schedule { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("code", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceCodeReference? Code { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("member", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference? Member { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("resolution", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Resolution { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("summary", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Summary { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketTaskChildScheduleAction? ChildScheduleAction { get; set; }

        public int? ChildTicketId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class TimeAccrual
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("location", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference? Location { get; set; }

        public bool? VacationFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TimeAccrualVacationAvailableType? VacationAvailableType { get; set; }

        public bool? VacationCarryoverAllowedFlag { get; set; }

        public double? VacationCarryoverLimit { get; set; }

        public bool? SickFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TimeAccrualSickAvailableType? SickAvailableType { get; set; }

        public bool? SickCarryoverAllowedFlag { get; set; }

        public double? SickCarryoverLimit { get; set; }

        public bool? PtoFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TimeAccrualPtoAvailableType? PtoAvailableType { get; set; }

        public bool? PtoCarryoverAllowedFlag { get; set; }

        public double? PtoCarryoverLimit { get; set; }

        public bool? HolidayFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TimeAccrualHolidayAvailableType? HolidayAvailableType { get; set; }

        public bool? HolidayCarryoverAllowedFlag { get; set; }

        public double? HolidayCarryoverLimit { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string>? _info { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("connectWiseId", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ConnectWiseId { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ??= new System.Collections.Generic.Dictionary<string, object>(); }
            set { _additionalProperties = value; }
        }
    }
}
