namespace ConnectWiseProxy.GeneratedProxy
{
	using System = global::System;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public partial class PortalCalendar
	{
	    private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    [Newtonsoft.Json.JsonProperty("weekStart", Required = Newtonsoft.Json.Required.AllowNull)]
	    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	    public PortalCalendarWeekStart? WeekStart { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust1Start", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Adjust1Start { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust1End", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Adjust1End { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust1Hours", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? Adjust1Hours { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust2Start", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Adjust2Start { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust2End", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Adjust2End { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust2Hours", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? Adjust2Hours { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust3Start", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Adjust3Start { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust3End", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Adjust3End { get; set; }

	    [Newtonsoft.Json.JsonProperty("adjust3Hours", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? Adjust3Hours { get; set; }

	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
	        set { _additionalProperties = value; }
	    }
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public partial class PortalConfiguration
	{
	    private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
	    [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
	    public string Name { get; set; }

	    [Newtonsoft.Json.JsonProperty("defaultFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? DefaultFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public CompanyReference Company { get; set; }

	    [Newtonsoft.Json.JsonProperty("loginBackgroundColor", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string LoginBackgroundColor { get; set; }

	    [Newtonsoft.Json.JsonProperty("portalBackgroundColor", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string PortalBackgroundColor { get; set; }

	    [Newtonsoft.Json.JsonProperty("menuColor", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string MenuColor { get; set; }

	    [Newtonsoft.Json.JsonProperty("buttonColor", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ButtonColor { get; set; }

	    [Newtonsoft.Json.JsonProperty("headerColor", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string HeaderColor { get; set; }

	    [Newtonsoft.Json.JsonProperty("url", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Url { get; set; }

	    [Newtonsoft.Json.JsonProperty("language", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	    public PortalConfigurationLanguage? Language { get; set; }

	    [Newtonsoft.Json.JsonProperty("welcomeText", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string WelcomeText { get; set; }

	    [Newtonsoft.Json.JsonProperty("boardIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> BoardIds { get; set; }

	    [Newtonsoft.Json.JsonProperty("agreementTypeIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> AgreementTypeIds { get; set; }

	    [Newtonsoft.Json.JsonProperty("configTypeIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> ConfigTypeIds { get; set; }

	    [Newtonsoft.Json.JsonProperty("locationIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> LocationIds { get; set; }

	    [Newtonsoft.Json.JsonProperty("portalImageCopySuccessFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? PortalImageCopySuccessFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("displayVendorFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? DisplayVendorFlag { get; set; }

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

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public partial class PortalConfigurationInvoiceSetup
	{
	    private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    [Newtonsoft.Json.JsonProperty("portalConfiguration", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public PortalConfigurationReference PortalConfiguration { get; set; }

	    [Newtonsoft.Json.JsonProperty("displayInvPmtFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? DisplayInvPmtFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("allowInvPmtFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AllowInvPmtFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("location", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public SystemLocationReference Location { get; set; }

	    [Newtonsoft.Json.JsonProperty("paymentProcessor", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public PortalConfigurationPaymentProcessorReference PaymentProcessor { get; set; }

	    [Newtonsoft.Json.JsonProperty("login", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Login { get; set; }

	    [Newtonsoft.Json.JsonProperty("password", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Password { get; set; }

	    [Newtonsoft.Json.JsonProperty("urlOverride", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string UrlOverride { get; set; }

	    [Newtonsoft.Json.JsonProperty("billingStatusIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> BillingStatusIds { get; set; }

	    [Newtonsoft.Json.JsonProperty("addAllStatuses", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AddAllStatuses { get; set; }

	    [Newtonsoft.Json.JsonProperty("removeAllStatuses", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RemoveAllStatuses { get; set; }

	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

	    [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConnectWiseId { get; set; }

	    [Newtonsoft.Json.JsonProperty("parentConnectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ParentConnectWiseId { get; set; }

	    [Newtonsoft.Json.JsonProperty("parentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? ParentId { get; set; }

	    [Newtonsoft.Json.JsonProperty("grandParentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? GrandParentId { get; set; }

	    [Newtonsoft.Json.JsonProperty("grandParentConnectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string GrandParentConnectWiseId { get; set; }

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
	        set { _additionalProperties = value; }
	    }
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public partial class PortalConfigurationOpportunitySetup
	{
	    private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    [Newtonsoft.Json.JsonProperty("opportunityStatusRecIDs", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> OpportunityStatusRecIDs { get; set; }

	    [Newtonsoft.Json.JsonProperty("addAllOpportunityStatuses", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AddAllOpportunityStatuses { get; set; }

	    [Newtonsoft.Json.JsonProperty("removeAllOpportunityStatuses", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RemoveAllOpportunityStatuses { get; set; }

	    [Newtonsoft.Json.JsonProperty("opportunityTypeRecIDs", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> OpportunityTypeRecIDs { get; set; }

	    [Newtonsoft.Json.JsonProperty("addAllOpportunityTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AddAllOpportunityTypes { get; set; }

	    [Newtonsoft.Json.JsonProperty("removeAllOpportunityTypes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RemoveAllOpportunityTypes { get; set; }

	    [Newtonsoft.Json.JsonProperty("restrictViewByOpportunityStatusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RestrictViewByOpportunityStatusFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("restrictViewByOpportunityTypeFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RestrictViewByOpportunityTypeFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceChangeStatusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AcceptanceChangeStatusFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceCreateActivityFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AcceptanceCreateActivityFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceOpportunityStatus", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public OpportunityStatusReference AcceptanceOpportunityStatus { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceSendEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? AcceptanceSendEmailFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceEmailFromFirstName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string AcceptanceEmailFromFirstName { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceEmailFromLastName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string AcceptanceEmailFromLastName { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceEmailSubject", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string AcceptanceEmailSubject { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceEmailBody", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string AcceptanceEmailBody { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceFromEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string AcceptanceFromEmail { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceEmailActivityType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public ActivityTypeReference AcceptanceEmailActivityType { get; set; }

	    [Newtonsoft.Json.JsonProperty("acceptanceEmailAssignedByMember", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public MemberReference AcceptanceEmailAssignedByMember { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionChangeStatusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RejectionChangeStatusFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionCreateActivityFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RejectionCreateActivityFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionOpportunityStatus", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public OpportunityStatusReference RejectionOpportunityStatus { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionSendEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RejectionSendEmailFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionEmailFromFirstName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string RejectionEmailFromFirstName { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionEmailFromLastName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string RejectionEmailFromLastName { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionFromEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string RejectionFromEmail { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionEmailSubject", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string RejectionEmailSubject { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionEmailBody", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string RejectionEmailBody { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionEmailActivityType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public ActivityTypeReference RejectionEmailActivityType { get; set; }

	    [Newtonsoft.Json.JsonProperty("rejectionEmailAssignedByMember", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public MemberReference RejectionEmailAssignedByMember { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationSendEmailFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? ConfirmationSendEmailFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationEmailUseDefaultCompanyEmailAddressFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? ConfirmationEmailUseDefaultCompanyEmailAddressFlag { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationEmailFromFirstName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConfirmationEmailFromFirstName { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationEmailFromLastName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConfirmationEmailFromLastName { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationFromEmail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConfirmationFromEmail { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationEmailSubject", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConfirmationEmailSubject { get; set; }

	    [Newtonsoft.Json.JsonProperty("confirmationEmailBody", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConfirmationEmailBody { get; set; }

	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

	    [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConnectWiseId { get; set; }

	    [Newtonsoft.Json.JsonProperty("parentConnectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ParentConnectWiseId { get; set; }

	    [Newtonsoft.Json.JsonProperty("parentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? ParentId { get; set; }

	    [Newtonsoft.Json.JsonProperty("grandParentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? GrandParentId { get; set; }

	    [Newtonsoft.Json.JsonProperty("grandParentConnectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string GrandParentConnectWiseId { get; set; }

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
	        set { _additionalProperties = value; }
	    }
	}
}
