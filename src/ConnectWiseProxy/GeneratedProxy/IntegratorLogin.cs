
namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>
    /// Integration login settings. Username is the only Required.Always field, so JSON without it,
    /// or with it null, throws on read and on write. The many bool? flags stay null when absent, so
    /// "not sent" differs from false. DateInactivated is a non-nullable DateTimeOffset with
    /// NullValueHandling.Ignore. It is therefore always written, as default(DateTimeOffset) if
    /// never set.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class IntegratorLogin
    {
        /// <summary>
        /// Lazily created store for unmapped JSON properties.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// Unique identifier for each record.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Login username.  Used to authenticate the login.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("username", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Username { get; set; }

        /// <summary>
        /// API key value which should be assigned by the user.  It is used to authenticate the login.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Password { get; set; }

        /// <summary>
        /// A flag that determines if the login can access records regardless of their board setting.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("canAccessAllRecordsFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CanAccessAllRecordsFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to all boards generically.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("canAccessAllApisFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CanAccessAllApisFlag { get; set; }

        /// <summary>
        /// Flag indicating if login is active or inactive.  This should only be used on existing records.  Use the delete method to remove unused tickets.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("inactiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InactiveFlag { get; set; }

        /// <summary>
        /// Date the login was inactivated.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("dateInactivated", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset DateInactivated { get; set; }

        /// <summary>
        /// Optional reference. It may be absent, but an explicit JSON null throws on read. When
        /// null it is left out on write.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("inactivatedBy", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference InactivatedBy { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the service ticket api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("serviceTicketApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceTicketApiFlag { get; set; }

        /// <summary>
        /// The limited board that the login has access to.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("board", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public BoardReference Board { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default service board API callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("serviceBoardCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceBoardCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy service board callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("serviceBoardLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceBoardLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the time entry api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("timeEntryApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeEntryApiFlag { get; set; }

        /// <summary>
        /// The limited member that the login has access to.  This is required if the login is assigned to the web api security role.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("member", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference Member { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default time entry API callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("timeEntryCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeEntryCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy time entry callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("timeEntryLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeEntryLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the managed services api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("managedServicesApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManagedServicesApiFlag { get; set; }

        /// <summary>
        /// Allows this login to have automatic licensing.  This is required if the login is assigned to the web api security role.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("managedServicesAutoChildFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManagedServicesAutoChildFlag { get; set; }

        /// <summary>
        /// DEPRECATED: Old name for ManagedServicesAutoChildFlag.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("managedServicesChildingFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManagedServicesChildingFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the contact api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("contactApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ContactApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default contact api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("contactCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContactCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy contact callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("contactLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ContactLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the company api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("companyApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CompanyApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default company api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("companyCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CompanyCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy company callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("companyLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CompanyLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the activity api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("activityApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ActivityApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default activity api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("activityCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ActivityCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy activity callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("activityLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ActivityLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the invoice api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("invoiceApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvoiceApiFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the product api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("productApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProductApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default product api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("productCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProductCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy product callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("productLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProductLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the opportunity api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("opportunityApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OpportunityApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default opportunity API callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("opportunityCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OpportunityCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy opportunity callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("opportunityLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OpportunityLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the opportunity conversion api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("opportunityConversionApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OpportunityConversionApiFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the member api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("memberApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MemberApiFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the marketing api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("marketingApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MarketingApiFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the purchasing api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("purchasingApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PurchasingApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default purchasing api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("purchasingCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurchasingCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy purchasing callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("purchasingLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PurchasingLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the reporting api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("reportingApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ReportingApiFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the system api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("systemApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SystemApiFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the project api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("projectApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default project api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("projectCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy project callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("projectLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the configuration API.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("configurationApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConfigurationApiFlag { get; set; }

        /// <summary>
        /// Allows this login to have automatic licensing.  This is required if the login is assigned to the web api security role.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("configurationAutoChildFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConfigurationAutoChildFlag { get; set; }

        /// <summary>
        /// Allows this login to have automatic licensing.  This is required if the login is assigned to the web api security role.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("configurationChildlingFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConfigurationChildlingFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default configuration api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("configurationCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConfigurationCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy configuration callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("configurationLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConfigurationLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the schedule api.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("scheduleApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ScheduleApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default shcedule api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("scheduleCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ScheduleCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy schedule callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("scheduleLegacyCallbackFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ScheduleLegacyCallbackFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the agreement API.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("agreementApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AgreementApiFlag { get; set; }

        /// <summary>
        /// The default callback URL that ConnectWise posts default agreement api callbacks too.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("agreementCallbackUrl", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AgreementCallbackUrl { get; set; }

        /// <summary>
        /// Determines if the data structure should be the legacy agreement callback.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("agreementCallbackLegacyFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AgreementCallbackLegacyFlag { get; set; }

        /// <summary>
        /// A flag that determines if the login has access to the document API.
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("documentApiFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DocumentApiFlag { get; set; }

        /// <summary>
        /// Server-sent string map. It may be absent, but an explicit null throws on read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// The default ConnectWise ID that ConnectWise passses into the callback URL identifying the service board
        /// </summary>

        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        /// <summary>
        /// Unmapped properties are collected here and written back on serialize. Fields this class
        /// does not model therefore survive an update round trip.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Never returns null. After a null assignment the next read creates a new empty
            // dictionary.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Assigning a dictionary replaces the stored one rather than merging entries into it.
            set { _additionalProperties = value; }
        }

    }
}
