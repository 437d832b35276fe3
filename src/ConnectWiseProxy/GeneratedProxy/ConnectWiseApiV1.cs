using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>
    /// Report definition as read from or sent to the reporting interface. Name, Description and
    /// ReportLink use Required.Always. Reading fails if any of them is missing or null, and
    /// Newtonsoft also refuses to write the object while any of them is null. Module must be
    /// present on read but may be null. Every other member may be left out. The string members
    /// start as null despite being declared non-nullable, so check them before use.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CustomReport
    {
        /// <summary>
        /// Backing field for AdditionalProperties. It stays null until the getter or the serializer
        /// first touches it, so objects with no unknown fields allocate no dictionary.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>CustomReport Id</summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; } = default!;

        /// <summary>Reporting server link for the CustomReport. NOTE: Link includes the parameters necessary to generate the desired Report. Link must be suffixed with authentication token and delivery method prior to navigation</summary>
        [global::Newtonsoft.Json.JsonProperty("reportLink", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string ReportLink { get; set; } = default!;

        /// <summary>Name of  CustomReport</summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; } = default!;

        /// <summary>Indicates which report list that is returned.</summary>
        [global::Newtonsoft.Json.JsonProperty("module", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public CustomReportModule? Module { get; set; } = default!;

        /// <summary>Detailed description for  CustomReport</summary>
        [global::Newtonsoft.Json.JsonProperty("description", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Description { get; set; } = default!;

        /// <summary>Is this a ConnectWise provided report</summary>
        [global::Newtonsoft.Json.JsonProperty("generatedFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GeneratedFlag { get; set; } = default!;

        /// <summary>The prefix for parameter string</summary>
        [global::Newtonsoft.Json.JsonProperty("parameterPrefix", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParameterPrefix { get; set; } = default!;

        /// <summary>The symbol used to separate parameter and value combinations.
        /// Usually noted as "&amp;" or "+"</summary>
        [global::Newtonsoft.Json.JsonProperty("parameterSeparator", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParameterSeparator { get; set; } = default!;

        /// <summary>Symbol that separates the parameter from the value</summary>
        [global::Newtonsoft.Json.JsonProperty("parameterNameSeparator", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParameterNameSeparator { get; set; } = default!;

        /// <summary>String to end the passed parameters.</summary>
        [global::Newtonsoft.Json.JsonProperty("parameterSuffix", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParameterSuffix { get; set; } = default!;

        /// <summary>Does this report allow Location as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("locationFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LocationFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Location.</summary>
        [global::Newtonsoft.Json.JsonProperty("locationParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LocationParamId { get; set; } = default!;

        /// <summary>Should this report use the called parameters as the default for Location.</summary>
        [global::Newtonsoft.Json.JsonProperty("locationDefaultFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LocationDefaultFlag { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Location.</summary>
        [global::Newtonsoft.Json.JsonProperty("locationOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LocationOverride { get; set; } = default!;

        /// <summary>Does this report allow Department as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("departmentFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DepartmentFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Department.</summary>
        [global::Newtonsoft.Json.JsonProperty("departmentParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DepartmentParamId { get; set; } = default!;

        /// <summary>Should this report use the called parameters as the default for Department.</summary>
        [global::Newtonsoft.Json.JsonProperty("departmentDefaultFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DepartmentDefaultFlag { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Department.</summary>
        [global::Newtonsoft.Json.JsonProperty("departmentOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DepartmentOverride { get; set; } = default!;

        /// <summary>Does this report allow Territory as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("territoryFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TerritoryFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Territory.</summary>
        [global::Newtonsoft.Json.JsonProperty("territoryParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TerritoryParamId { get; set; } = default!;

        /// <summary>Should this report use the called parameters as the default for Territory.</summary>
        [global::Newtonsoft.Json.JsonProperty("territoryDefaultFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TerritoryDefaultFlag { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Territory.</summary>
        [global::Newtonsoft.Json.JsonProperty("territoryOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TerritoryOverride { get; set; } = default!;

        /// <summary>Does this report allow Company as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("companyFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CompanyFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Company.</summary>
        [global::Newtonsoft.Json.JsonProperty("companyParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CompanyParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Company.</summary>
        [global::Newtonsoft.Json.JsonProperty("companyOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CompanyOverride { get; set; } = default!;

        /// <summary>Does this report allow ServiceTicket Assigned To selection as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("memberFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MemberFlag { get; set; } = default!;

        /// <summary>The report parameter Id for ServiceTicket Assigned To.</summary>
        [global::Newtonsoft.Json.JsonProperty("memberParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MemberParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for ServiceTicket Assigned To.</summary>
        [global::Newtonsoft.Json.JsonProperty("memberOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MemberOverride { get; set; } = default!;

        /// <summary>Does this report allow Start Date as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("startDateFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? StartDateFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Start Date.</summary>
        [global::Newtonsoft.Json.JsonProperty("startDateParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? StartDateParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Start Date.</summary>
        [global::Newtonsoft.Json.JsonProperty("startDateOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StartDateOverride { get; set; } = default!;

        /// <summary>Does this report allow End Date as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("endDateFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EndDateFlag { get; set; } = default!;

        /// <summary>The report parameter Id for End Date.</summary>
        [global::Newtonsoft.Json.JsonProperty("endDateParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? EndDateParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for End Date.</summary>
        [global::Newtonsoft.Json.JsonProperty("endDateOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EndDateOverride { get; set; } = default!;

        /// <summary>Does this report allow Opportunity Type as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("oppTypeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OppTypeFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Opportunity Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("oppTypeParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OppTypeParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Opportunity Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("oppTypeOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OppTypeOverride { get; set; } = default!;

        /// <summary>Does this report allow Opportunity as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("opportunityFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OpportunityFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Opportunity.</summary>
        [global::Newtonsoft.Json.JsonProperty("opportunityParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OpportunityParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Opportunity.</summary>
        [global::Newtonsoft.Json.JsonProperty("opportunityOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OpportunityOverride { get; set; } = default!;

        /// <summary>Does this report allow Marketing Campaign as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("marketingCampaignFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? MarketingCampaignFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Marketing Campaign.</summary>
        [global::Newtonsoft.Json.JsonProperty("marketingCampaignParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MarketingCampaignParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Marketing Campaign.</summary>
        [global::Newtonsoft.Json.JsonProperty("marketingCampaignOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MarketingCampaignOverride { get; set; } = default!;

        /// <summary>Does this report allow Service Board as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceBoardFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceBoardFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Service Board.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceBoardParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ServiceBoardParamId { get; set; } = default!;

        /// <summary>Should this report use the called parameters as the default for Service Board.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceBoardDefaultFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceBoardDefaultFlag { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Service Board.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceBoardOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceBoardOverride { get; set; } = default!;

        /// <summary>Does this report allow Service Type as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceTypeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceTypeFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Service Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceTypeParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ServiceTypeParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Service Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceTypeOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceTypeOverride { get; set; } = default!;

        /// <summary>Does this report allow Service Status as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceStatusFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServiceStatusFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Service Status.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceStatusParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ServiceStatusParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Service Status.</summary>
        [global::Newtonsoft.Json.JsonProperty("serviceStatusOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceStatusOverride { get; set; } = default!;

        /// <summary>Does this report allow Agreement Type as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("agreementTypeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AgreementTypeFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Agreement Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("agreementTypeParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AgreementTypeParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Agreement Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("agreementTypeOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AgreementTypeOverride { get; set; } = default!;

        /// <summary>Does this report allow Agreement as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("agreementFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AgreementFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Agreement.</summary>
        [global::Newtonsoft.Json.JsonProperty("agreementParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AgreementParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Agreement.</summary>
        [global::Newtonsoft.Json.JsonProperty("agreementOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AgreementOverride { get; set; } = default!;

        /// <summary>Does this report allow Project Type as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("projectTypeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectTypeFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Project Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("projectTypeParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ProjectTypeParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Project Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("projectTypeOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectTypeOverride { get; set; } = default!;

        /// <summary>Does this report allow Project as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("projectFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Project.</summary>
        [global::Newtonsoft.Json.JsonProperty("projectParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ProjectParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Project.</summary>
        [global::Newtonsoft.Json.JsonProperty("projectOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectOverride { get; set; } = default!;

        /// <summary>Does this report allow Work Role as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("workRoleFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? WorkRoleFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Work Role.</summary>
        [global::Newtonsoft.Json.JsonProperty("workRoleParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? WorkRoleParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Work Role.</summary>
        [global::Newtonsoft.Json.JsonProperty("workRoleOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WorkRoleOverride { get; set; } = default!;

        /// <summary>Does this report allow Work Type as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("workTypeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? WorkTypeFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Work Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("workTypeParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? WorkTypeParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Work Type.</summary>
        [global::Newtonsoft.Json.JsonProperty("workTypeOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WorkTypeOverride { get; set; } = default!;

        /// <summary>Does this report allow Invoice as an option selection.</summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvoiceFlag { get; set; } = default!;

        /// <summary>The report parameter Id for Invoice.</summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceParamId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? InvoiceParamId { get; set; } = default!;

        /// <summary>If not using the called parameters, the default value for Invoice.</summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceOverride", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceOverride { get; set; } = default!;

        /// <summary>Metadata for the Id which holds the Id value for the CustomReport</summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

        /// <summary>
        /// DisallowNull with NullValueHandling.Ignore means the field may be left out of the JSON,
        /// but an explicit null there fails deserialization. A null value is left out on write
        /// rather than sent as null. The same rule applies to every string and dictionary member
        /// marked this way in these classes, including the parameter prefix, separator and suffix
        /// strings.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; } = default!;

        /// <summary>
        /// Collects every JSON field that has no matching member, and writes those fields back on
        /// serialization so they survive a round trip. Assigning null is allowed: the next get
        /// replaces it with a new empty dictionary, so the stored unknown fields are lost. A key
        /// that matches a declared JSON name would be written alongside that member.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties { get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); set => _additionalProperties = value; }
    }

    /// <summary>
    /// One selectable filter parameter of a custom report. No member is marked Always, so an empty
    /// JSON object deserializes. In that case Id reads as 0, because it is a non-nullable int. Any
    /// member that is present must not be null. Id is never null, so it is always written,
    /// including the value 0.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CustomReportParameter
    {
        /// <summary>
        /// Backing field for AdditionalProperties; created lazily so that unknown fields can be
        /// kept without cost when there are none.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>CustomReportParameter Id</summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; } = default!;

        /// <summary>Name of the CustomReportParameter</summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; } = default!;

        /// <summary>Name of the Custom Caption shown for field.</summary>
        [global::Newtonsoft.Json.JsonProperty("captionName", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CaptionName { get; set; } = default!;

        /// <summary>
        /// Points to the owning report through a reference object, not a full CustomReport. Only
        /// the reference's optional id and name travel with the parameter. The report's required
        /// fields are therefore never checked here.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("customReport", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CustomReportReference CustomReport { get; set; } = default!;

        /// <summary>Metadata for the Id which holds the Id value for the CustomReportParameter</summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

        /// <summary>
        /// Holds unknown JSON fields so that a parameter that is read and then written keeps them.
        /// Setting this to null empties it on the next read of the property.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties { get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); set => _additionalProperties = value; }
    }

    /// <summary>
    /// Lightweight pointer to a custom report. Unlike the other classes, Id is a nullable int with
    /// Required.Default. A missing id or an explicit null id both read as null, and a null Id is
    /// left out on write, so "no id" can be told apart from 0.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CustomReportReference
    {
        /// <summary>
        /// Lazily created backing store for unknown fields of the reference.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>
        /// Nullable with Required.Default, so JSON null is accepted here, unlike the DisallowNull
        /// id members of the other classes. Code that reads it must handle null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; } = default!;

        /// <summary>
        /// May be left out, but an explicit null fails deserialization. A null Name is left out
        /// when writing.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; } = default!;

        /// <summary>
        /// Metadata map of string to string. An explicit null fails reading, and a null map is not
        /// written. Values that are not strings, such as nested objects, cannot be converted into
        /// this type, so reading fails on them.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

        /// <summary>
        /// Keeps unrecognized fields of the reference so they are written back unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties { get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); set => _additionalProperties = value; }
    }

    /// <summary>
    /// Time zone record. Offset is a double, so fractional offsets such as 5.5 are kept exactly as
    /// sent. StartDate and EndDate are kept as raw strings and are never parsed here, so any date
    /// format passes through and no date validation happens on read. A missing offset reads as 0,
    /// which cannot be told apart from a real zero offset.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class CwTimeZone
    {
        /// <summary>
        /// Backing field for unknown time zone fields; null until first needed.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>CwTimeZone id</summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; } = default!;

        /// <summary>CwTimeZone name</summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; } = default!;

        /// <summary>CwTimeZone offset</summary>
        [global::Newtonsoft.Json.JsonProperty("offset", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double Offset { get; set; } = default!;

        /// <summary>
        /// Raw string, not a DateTime. It is never parsed or checked here, and it is written back
        /// exactly as stored. It may be left out, but an explicit null fails reading.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("startDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StartDate { get; set; } = default!;

        /// <summary>
        /// Same handling as StartDate: an unparsed string, optional, and rejected when explicitly
        /// null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("endDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EndDate { get; set; } = default!;

        /// <summary>
        /// Three states: true, false, or null when the field is absent or null. A null value is
        /// left out on write.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("daylightSavingsFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DaylightSavingsFlag { get; set; } = default!;

        /// <summary>
        /// String-to-string metadata. Reading fails on an explicit null or on values that are not
        /// strings.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

        /// <summary>
        /// Keeps time zone fields that have no matching member across a read and write.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties { get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); set => _additionalProperties = value; }
    }

    /// <summary>
    /// Report delivery method. Name is marked Always, so reading fails when it is missing or null,
    /// and writing throws while it is null. The DataAnnotations Required attribute with
    /// AllowEmptyStrings set to true makes Validator reject only null, never an empty string. Every
    /// flag is a nullable bool and is left out of the output when null.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class DeliveryMethod
    {
        /// <summary>
        /// Lazily created backing store for unknown delivery method fields.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>DeliveryMethod Id</summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; } = default!;

        /// <summary>Name for  DeliveryMethod</summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; } = default!;

        /// <summary>Indicates that it the default delivery method.</summary>
        [global::Newtonsoft.Json.JsonProperty("defaultFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DefaultFlag { get; set; } = default!;

        /// <summary>
        /// Optional three-state flag. null means absent and is not written, which is distinct from
        /// false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("emailFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailFlag { get; set; } = default!;

        /// <summary>Indicates that the delivery method is to be included with the email from integrator.</summary>
        [global::Newtonsoft.Json.JsonProperty("integrationEmailFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IntegrationEmailFlag { get; set; } = default!;

        /// <summary>Indicates that the delivery method is to be included with the print submission from integrator.</summary>
        [global::Newtonsoft.Json.JsonProperty("integrationPrintFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IntegrationPrintFlag { get; set; } = default!;

        /// <summary>Indicates that the delivery method is active to use.</summary>
        [global::Newtonsoft.Json.JsonProperty("integrationActiveFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IntegrationActiveFlag { get; set; } = default!;

        /// <summary>Metadata for the Id which holds the Id value for the DeliveryMethod.</summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

        /// <summary>
        /// Optional identifier string. It may be omitted, an explicit null fails reading, and a
        /// null value is left out on write.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; } = default!;

        /// <summary>
        /// Unknown delivery method fields collected on read and written back on write. A null
        /// assignment is replaced by an empty dictionary on the next get.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties { get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); set => _additionalProperties = value; }
    }

}
