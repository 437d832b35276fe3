namespace ConnectWiseProxy.GeneratedProxy {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Member {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("identifier", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Identifier { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("password", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Password { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("disableOnlineFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> DisableOnlineFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("licenseClass", Required = Newtonsoft.Json.Required.AllowNull)]
        public System.Nullable<MemberLicenseClass> LicenseClass { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("notes", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("employeeIdentifer", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmployeeIdentifer { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("vendorNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("enableMobileGpsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> EnableMobileGpsFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("inactiveDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset InactiveDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("inactiveFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> InactiveFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("lastLogin", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LastLogin { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("clientId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClientId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("token", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("firstName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string FirstName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("middleInitial", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiddleInitial { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("lastName", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string LastName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hireDate", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.DateTimeOffset HireDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("country", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CountryReference Country { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("photo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DocumentReference Photo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("officeEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OfficeEmail { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("mobileEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MobileEmail { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("homeEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HomeEmail { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("defaultEmail", Required = Newtonsoft.Json.Required.AllowNull)]
        public System.Nullable<MemberDefaultEmail> DefaultEmail { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("primaryEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrimaryEmail { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("officePhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OfficePhone { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("officeExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OfficeExtension { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("mobilePhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MobilePhone { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("mobileExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MobileExtension { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("homePhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HomePhone { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("homeExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HomeExtension { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("defaultPhone", Required = Newtonsoft.Json.Required.AllowNull)]
        public System.Nullable<MemberDefaultPhone> DefaultPhone { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("office365", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberOffice365 Office365 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("mapiName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MapiName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("calendarSyncIntegrationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> CalendarSyncIntegrationFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("authenticationServiceType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberAuthenticationServiceType> AuthenticationServiceType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("timebasedOneTimePasswordActivated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> TimebasedOneTimePasswordActivated { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("enableLdapAuthenticationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> EnableLdapAuthenticationFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ldapConfiguration", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public LdapConfigurationReference LdapConfiguration { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ldapUserName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LdapUserName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("directionalSync", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DirectionalSyncReference DirectionalSync { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ssoSettings", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberSsoSettingsReference SsoSettings { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("signature", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Signature { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("phoneIntegrationType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberPhoneIntegrationType> PhoneIntegrationType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("useBrowserLanguageFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> UseBrowserLanguageFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("title", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Title { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("reportCard", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ReportCardReference ReportCard { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("enableMobileFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> EnableMobileFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("type", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberTypeReference Type { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("timeZone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TimeZoneSetupReference TimeZone { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("partnerPortalFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> PartnerPortalFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("stsUserAdminUrl", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StsUserAdminUrl { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("toastNotificationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> ToastNotificationFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("memberPersonas", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> MemberPersonas { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("adminFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AdminFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("structureLevel", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public StructureReference StructureLevel { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("securityRole", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public SecurityRoleReference SecurityRole { get; set; } = new SecurityRoleReference();

        [Newtonsoft.Json.JsonPropertyAttribute("securityLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference SecurityLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("defaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference DefaultLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("defaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference DefaultDepartment { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("reportsTo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference ReportsTo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictLocationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictLocationFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictDepartmentFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictDepartmentFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("workRole", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkRoleReference WorkRole { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("workType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference WorkType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("timeApprover", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference TimeApprover { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("expenseApprover", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference ExpenseApprover { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("billableForecast", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> BillableForecast { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dailyCapacity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> DailyCapacity { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hourlyCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> HourlyCost { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hourlyRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> HourlyRate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("includeInUtilizationReportingFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> IncludeInUtilizationReportingFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("requireExpenseEntryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RequireExpenseEntryFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("requireTimeSheetEntryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RequireTimeSheetEntryFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("requireStartAndEndTimeOnTimeEntryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RequireStartAndEndTimeOnTimeEntryFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("allowInCellEntryOnTimeSheet", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AllowInCellEntryOnTimeSheet { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("enterTimeAgainstCompanyFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> EnterTimeAgainstCompanyFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("allowExpensesEnteredAgainstCompaniesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AllowExpensesEnteredAgainstCompaniesFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("timeReminderEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> TimeReminderEmailFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("daysTolerance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> DaysTolerance { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("minimumHours", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> MinimumHours { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("timeSheetStartDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeSheetStartDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("serviceDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference ServiceDefaultLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("serviceDefaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference ServiceDefaultDepartment { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("serviceDefaultBoard", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public BoardReference ServiceDefaultBoard { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictServiceDefaultLocationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictServiceDefaultLocationFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictServiceDefaultDepartmentFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictServiceDefaultDepartmentFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("excludedServiceBoardIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> ExcludedServiceBoardIds { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("teams", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> Teams { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("serviceBoardTeamIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> ServiceBoardTeamIds { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("projectDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference ProjectDefaultLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("projectDefaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference ProjectDefaultDepartment { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("projectDefaultBoard", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ProjectBoardReference ProjectDefaultBoard { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictProjectDefaultLocationFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictProjectDefaultLocationFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictProjectDefaultDepartmentFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictProjectDefaultDepartmentFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("excludedProjectBoardIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<int> ExcludedProjectBoardIds { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("scheduleDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference ScheduleDefaultLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("scheduleDefaultDepartment", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference ScheduleDefaultDepartment { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("scheduleCapacity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<double> ScheduleCapacity { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("serviceLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceLocationReference ServiceLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictScheduleFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictScheduleFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hideMemberInDispatchPortalFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> HideMemberInDispatchPortalFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("calendar", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CalendarReference Calendar { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("salesDefaultLocation", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference SalesDefaultLocation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictDefaultSalesTerritoryFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictDefaultSalesTerritoryFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("warehouse", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WarehouseReference Warehouse { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("warehouseBin", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WarehouseBinReference WarehouseBin { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictDefaultWarehouseFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictDefaultWarehouseFlag { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("restrictDefaultWarehouseBinFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> RestrictDefaultWarehouseBinFlag { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("companyActivityTabFormat", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberCompanyActivityTabFormat> CompanyActivityTabFormat { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("invoiceTimeTabFormat", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberInvoiceTimeTabFormat> InvoiceTimeTabFormat { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("invoiceScreenDefaultTabFormat", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberInvoiceScreenDefaultTabFormat> InvoiceScreenDefaultTabFormat { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("invoicingDisplayOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberInvoicingDisplayOptions> InvoicingDisplayOptions { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("agreementInvoicingDisplayOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberAgreementInvoicingDisplayOptions> AgreementInvoicingDisplayOptions { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("autoStartStopwatch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AutoStartStopwatch { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("autoPopupQuickNotesWithStopwatch", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> AutoPopupQuickNotesWithStopwatch { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("globalSearchDefaultTicketFilter", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberGlobalSearchDefaultTicketFilter> GlobalSearchDefaultTicketFilter { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [Newtonsoft.Json.JsonPropertyAttribute("globalSearchDefaultSort", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<MemberGlobalSearchDefaultSort> GlobalSearchDefaultSort { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("phoneSource", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PhoneSource { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("copyPodLayouts", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopyPodLayouts { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("copySharedDefaultViews", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopySharedDefaultViews { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("copyColumnLayoutsAndFilters", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopyColumnLayoutsAndFilters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("fromMemberRecId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int FromMemberRecId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("fromMemberTemplateRecId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int FromMemberTemplateRecId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("customFields", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<CustomFieldValue> CustomFields { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
