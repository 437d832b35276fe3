namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    /// <summary>
    /// PortalConfigurationProjectSetup Schema
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class PortalConfigurationProjectSetup
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("portalConfig", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PortalConfigurationReference PortalConfig { get; set; }

        [Newtonsoft.Json.JsonProperty("projectNameFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectNameFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectTypeFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectTypeFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("statusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? StatusFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectManagerFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectManagerFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("billingMethodFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillingMethodFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("contactFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ContactFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("estimatedStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EstimatedStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("estimatedEndFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EstimatedEndFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("descriptionFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DescriptionFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("lastUpdatedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LastUpdatedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("onlyDisplay", Required = Newtonsoft.Json.Required.AllowNull)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PortalConfigurationProjectSetupOnlyDisplay? OnlyDisplay { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialBudgetHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialBudgetHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialScheduledStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialScheduledStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialScheduledFinishFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialScheduledFinishFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialScheduledHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialScheduledHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialActualStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialActualStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialActualFinishFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialActualFinishFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialActualHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialActualHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialBillFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialBillFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialStatusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialStatusFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("timeMaterialAssignedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeMaterialAssignedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeBudgetHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeBudgetHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeScheduledStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeScheduledStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeScheduledFinishFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeScheduledFinishFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeScheduledHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeScheduledHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeActualStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeActualStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeActualFinishFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeActualFinishFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeActualHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeActualHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeBillFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeBillFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeStatusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeStatusFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("fixedFeeAssignedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FixedFeeAssignedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueBudgetHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueBudgetHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueScheduledStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueScheduledStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueScheduledFinishFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueScheduledFinishFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueScheduledHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueScheduledHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueActualStartFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueActualStartFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueActualFinishFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueActualFinishFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueActualHrsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueActualHrsFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueBillFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueBillFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueStatusFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueStatusFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectIssueAssignedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectIssueAssignedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("projectDetailTotalHoursFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProjectDetailTotalHoursFlag { get; set; }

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
