namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class MyAccount 
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("identifier", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Identifier { get; set; }
    
        [Newtonsoft.Json.JsonProperty("timeZone", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public TimeZoneSetupReference TimeZone { get; set; } = new TimeZoneSetupReference();
    
        [Newtonsoft.Json.JsonProperty("password", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Password { get; set; }
    
        [Newtonsoft.Json.JsonProperty("firstName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string FirstName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("middleInitial", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiddleInitial { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lastName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string LastName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("title", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Title { get; set; }
    
        [Newtonsoft.Json.JsonProperty("reportCard", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ReportCardReference ReportCard { get; set; }
    
        [Newtonsoft.Json.JsonProperty("licenseClass", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountLicenseClass? LicenseClass { get; set; }
    
        [Newtonsoft.Json.JsonProperty("disableOnlineFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DisableOnlineFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("enableMobileFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableMobileFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberTypeReference Type { get; set; }
    
        [Newtonsoft.Json.JsonProperty("employeeIdentifer", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmployeeIdentifer { get; set; }
    
        [Newtonsoft.Json.JsonProperty("vendorNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("notes", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Notes { get; set; }
    
        [Newtonsoft.Json.JsonProperty("country", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CountryReference Country { get; set; }
    
        [Newtonsoft.Json.JsonProperty("serviceBoardTeamIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> ServiceBoardTeamIds { get; set; }
    
        [Newtonsoft.Json.JsonProperty("enableMobileGpsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableMobileGpsFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("inactiveDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset InactiveDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("inactiveFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lastLogin", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LastLogin { get; set; }
    
        [Newtonsoft.Json.JsonProperty("photo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DocumentReference Photo { get; set; }
    
        [Newtonsoft.Json.JsonProperty("partnerPortalFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PartnerPortalFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("clientId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClientId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("stsUserAdminUrl", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StsUserAdminUrl { get; set; }
    
        [Newtonsoft.Json.JsonProperty("token", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Token { get; set; }
    
        [Newtonsoft.Json.JsonProperty("toastNotificationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ToastNotificationFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("memberPersonas", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> MemberPersonas { get; set; }
    
        [Newtonsoft.Json.JsonProperty("office365", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberOffice365 Office365 { get; set; }
    
        [Newtonsoft.Json.JsonProperty("officeEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OfficeEmail { get; set; }
    
        [Newtonsoft.Json.JsonProperty("officePhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OfficePhone { get; set; }
    
        [Newtonsoft.Json.JsonProperty("officeExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OfficeExtension { get; set; }
    
        [Newtonsoft.Json.JsonProperty("mobileEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MobileEmail { get; set; }
    
        [Newtonsoft.Json.JsonProperty("mobilePhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MobilePhone { get; set; }
    
        [Newtonsoft.Json.JsonProperty("mobileExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MobileExtension { get; set; }
    
        [Newtonsoft.Json.JsonProperty("homeEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HomeEmail { get; set; }
    
        [Newtonsoft.Json.JsonProperty("homePhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HomePhone { get; set; }
    
        [Newtonsoft.Json.JsonProperty("homeExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HomeExtension { get; set; }
    
        [Newtonsoft.Json.JsonProperty("defaultEmail", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountDefaultEmail? DefaultEmail { get; set; }
    
        [Newtonsoft.Json.JsonProperty("primaryEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrimaryEmail { get; set; }
    
        [Newtonsoft.Json.JsonProperty("defaultPhone", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountDefaultPhone? DefaultPhone { get; set; }
    
        [Newtonsoft.Json.JsonProperty("reportsTo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference ReportsTo { get; set; }
    
        [Newtonsoft.Json.JsonProperty("workType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference WorkType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("workRole", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public WorkRoleReference WorkRole { get; set; } = new WorkRoleReference();
    
        [Newtonsoft.Json.JsonProperty("billableForecast", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BillableForecast { get; set; }
    
        [Newtonsoft.Json.JsonProperty("dailyCapacity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DailyCapacity { get; set; }
    
        [Newtonsoft.Json.JsonProperty("includeInUtilizationReportingFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IncludeInUtilizationReportingFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("requireExpenseEntryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RequireExpenseEntryFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("requireTimeSheetEntryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RequireTimeSheetEntryFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("requireStartAndEndTimeOnTimeEntryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RequireStartAndEndTimeOnTimeEntryFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("allowInCellEntryOnTimeSheet", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowInCellEntryOnTimeSheet { get; set; }
    
        [Newtonsoft.Json.JsonProperty("enterTimeAgainstCompanyFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnterTimeAgainstCompanyFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("allowExpensesEnteredAgainstCompaniesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowExpensesEnteredAgainstCompaniesFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("timeReminderEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeReminderEmailFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("timeApprover", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public MemberReference TimeApprover { get; set; } = new MemberReference();
    
        [Newtonsoft.Json.JsonProperty("expenseApprover", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public MemberReference ExpenseApprover { get; set; } = new MemberReference();
    
        [Newtonsoft.Json.JsonProperty("daysTolerance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DaysTolerance { get; set; }
    
        [Newtonsoft.Json.JsonProperty("minimumHours", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MinimumHours { get; set; }
    
        [Newtonsoft.Json.JsonProperty("timeSheetStartDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset TimeSheetStartDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("hireDate", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.DateTimeOffset HireDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("defaultLocation", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public SystemLocationReference DefaultLocation { get; set; } = new SystemLocationReference();
    
        [Newtonsoft.Json.JsonProperty("defaultDepartment", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public SystemDepartmentReference DefaultDepartment { get; set; } = new SystemDepartmentReference();
    
        [Newtonsoft.Json.JsonProperty("serviceDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference ServiceDefaultLocation { get; set; }
    
        [Newtonsoft.Json.JsonProperty("serviceDefaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference ServiceDefaultDepartment { get; set; }
    
        [Newtonsoft.Json.JsonProperty("serviceDefaultBoard", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public BoardReference ServiceDefaultBoard { get; set; }
    
        [Newtonsoft.Json.JsonProperty("projectDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference ProjectDefaultLocation { get; set; }
    
        [Newtonsoft.Json.JsonProperty("projectDefaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference ProjectDefaultDepartment { get; set; }
    
        [Newtonsoft.Json.JsonProperty("projectDefaultBoard", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ProjectBoardReference ProjectDefaultBoard { get; set; }
    
        [Newtonsoft.Json.JsonProperty("scheduleDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference ScheduleDefaultLocation { get; set; }
    
        [Newtonsoft.Json.JsonProperty("scheduleDefaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference ScheduleDefaultDepartment { get; set; }
    
        [Newtonsoft.Json.JsonProperty("scheduleCapacity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ScheduleCapacity { get; set; }
    
        [Newtonsoft.Json.JsonProperty("serviceLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceLocationReference ServiceLocation { get; set; }
    
        [Newtonsoft.Json.JsonProperty("hideMemberInDispatchPortalFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HideMemberInDispatchPortalFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("calendar", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CalendarReference Calendar { get; set; }
    
        [Newtonsoft.Json.JsonProperty("warehouse", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WarehouseReference Warehouse { get; set; }
    
        [Newtonsoft.Json.JsonProperty("warehouseBin", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WarehouseBinReference WarehouseBin { get; set; }
    
        [Newtonsoft.Json.JsonProperty("salesDefaultLocation", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public SystemLocationReference SalesDefaultLocation { get; set; } = new SystemLocationReference();
    
        [Newtonsoft.Json.JsonProperty("mapiName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MapiName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("calendarSyncIntegrationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CalendarSyncIntegrationFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("companyActivityTabFormat", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountCompanyActivityTabFormat? CompanyActivityTabFormat { get; set; }
    
        [Newtonsoft.Json.JsonProperty("invoiceTimeTabFormat", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountInvoiceTimeTabFormat? InvoiceTimeTabFormat { get; set; }
    
        [Newtonsoft.Json.JsonProperty("invoiceScreenDefaultTabFormat", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountInvoiceScreenDefaultTabFormat? InvoiceScreenDefaultTabFormat { get; set; }
    
        [Newtonsoft.Json.JsonProperty("invoicingDisplayOptions", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountInvoicingDisplayOptions? InvoicingDisplayOptions { get; set; }
    
        [Newtonsoft.Json.JsonProperty("agreementInvoicingDisplayOptions", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountAgreementInvoicingDisplayOptions? AgreementInvoicingDisplayOptions { get; set; }
    
        [Newtonsoft.Json.JsonProperty("authenticationServiceType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountAuthenticationServiceType? AuthenticationServiceType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("timebasedOneTimePasswordActivated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimebasedOneTimePasswordActivated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("directionalSync", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DirectionalSyncReference DirectionalSync { get; set; }
    
        [Newtonsoft.Json.JsonProperty("autoStartStopwatch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoStartStopwatch { get; set; }
    
        [Newtonsoft.Json.JsonProperty("autoPopupQuickNotesWithStopwatch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoPopupQuickNotesWithStopwatch { get; set; }
    
        [Newtonsoft.Json.JsonProperty("signature", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Signature { get; set; }
    
        [Newtonsoft.Json.JsonProperty("globalSearchDefaultTicketFilter", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountGlobalSearchDefaultTicketFilter? GlobalSearchDefaultTicketFilter { get; set; }
    
        [Newtonsoft.Json.JsonProperty("globalSearchDefaultSort", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountGlobalSearchDefaultSort? GlobalSearchDefaultSort { get; set; }
    
        [Newtonsoft.Json.JsonProperty("phoneSource", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PhoneSource { get; set; }
    
        [Newtonsoft.Json.JsonProperty("phoneIntegrationType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MyAccountPhoneIntegrationType? PhoneIntegrationType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("useBrowserLanguageFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UseBrowserLanguageFlag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; }
    
        [Newtonsoft.Json.JsonProperty("copyPodLayouts", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopyPodLayouts { get; set; }
    
        [Newtonsoft.Json.JsonProperty("copySharedDefaultViews", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopySharedDefaultViews { get; set; }
    
        [Newtonsoft.Json.JsonProperty("copyColumnLayoutsAndFilters", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopyColumnLayoutsAndFilters { get; set; }
    
        [Newtonsoft.Json.JsonProperty("fromMemberRecId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int FromMemberRecId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("customFields", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<CustomFieldValue> CustomFields { get; set; }
    
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    
    }
    
}
