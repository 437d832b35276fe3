namespace ConnectWiseProxy.GeneratedProxy {
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Ticket {
        
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        
        /// <summary>
        /// The unique identifier of the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        /// <summary>
        /// The summary description of the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("summary", Required=Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings=true)]
        public string Summary { get; set; }
        
        /// <summary>
        /// The type of record of the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("recordType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketRecordType? RecordType { get; set; }
        
        /// <summary>
        /// The service board to which the service ticket is associated.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("board", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public BoardReference Board { get; set; }
        
        /// <summary>
        /// The service ticket status.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("status", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceStatusReference Status { get; set; }
        
        /// <summary>
        /// The work role performed.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("workRole", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkRoleReference WorkRole { get; set; }
        
        /// <summary>
        /// The work type performed.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("workType", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference WorkType { get; set; }
        
        /// <summary>
        /// A reference to the site where the ticket was performed.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("site", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference Site { get; set; }
        
        /// <summary>
        /// The name of the site where the ticket was performed.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("siteName", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SiteName { get; set; }
        
        /// <summary>
        /// The first line of the site's address.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("addressLine1", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddressLine1 { get; set; }
        
        /// <summary>
        /// The second line of the site's address.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("addressLine2", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddressLine2 { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("city", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string City { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("stateIdentifier", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string StateIdentifier { get; set; }
        
        /// <summary>
        /// The zip code of the site.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("zip", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Zip { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("country", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public CountryReference Country { get; set; }
        
        /// <summary>
        /// The contact associated with the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("contact", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference Contact { get; set; }
        
        /// <summary>
        /// The name of the ticket's contact.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("contactName", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContactName { get; set; }
        
        /// <summary>
        /// The phone number of the contact assigned to the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("contactPhoneNumber", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContactPhoneNumber { get; set; }
        
        /// <summary>
        /// The phone number extension of the contact assigned to the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("contactPhoneExtension", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContactPhoneExtension { get; set; }
        
        /// <summary>
        /// The contact email address on the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("contactEmailAddress", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContactEmailAddress { get; set; }
        
        /// <summary>
        /// The service type.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("type", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceTypeReference Type { get; set; }
        
        /// <summary>
        /// The service ticket subtype.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("subType", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceSubTypeReference SubType { get; set; }
        
        /// <summary>
        /// The service item.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("item", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceItemReference Item { get; set; }
        
        /// <summary>
        /// The service team associated with the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("team", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceTeamReference Team { get; set; }
        
        /// <summary>
        /// The resource currently assigned to the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("owner", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference Owner { get; set; }
        
        /// <summary>
        /// The service priority that is assigned to the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("priority", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriorityReference Priority { get; set; }
        
        /// <summary>
        /// The service location.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("serviceLocation", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceLocationReference ServiceLocation { get; set; }
        
        /// <summary>
        /// The service source.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("source", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceSourceReference Source { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("requiredDate", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset RequiredDate { get; set; }
        
        /// <summary>
        /// The estimated hours to complete the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("budgetHours", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BudgetHours { get; set; }
        
        /// <summary>
        /// The associated opportunity.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("opportunity", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public OpportunityReference Opportunity { get; set; }
        
        /// <summary>
        /// The associated agreement.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("agreement", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public AgreementReference Agreement { get; set; }
        
        /// <summary>
        /// The agreement type.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("agreementType", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AgreementType { get; set; }
        
        /// <summary>
        /// The seriousness of a condition or security of the problem.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("severity", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketSeverity? Severity { get; set; }
        
        /// <summary>
        /// The degree of loss experienced by the organization.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("impact", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketImpact? Impact { get; set; }

        public string ExternalXRef { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("poNumber", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PoNumber { get; set; }
        
        /// <summary>
        /// The unique identifier of the last used knowledge base article category.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("knowledgeBaseCategoryId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? KnowledgeBaseCategoryId { get; set; }
        
        /// <summary>
        /// The unique identifier of the knowledge base article subcategory.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("knowledgeBaseSubCategoryId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? KnowledgeBaseSubCategoryId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("allowAllClientsPortalView", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowAllClientsPortalView { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("customerUpdatedFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CustomerUpdatedFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("automaticEmailContactFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutomaticEmailContactFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("automaticEmailResourceFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutomaticEmailResourceFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("automaticEmailCcFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutomaticEmailCcFlag { get; set; }
        
        /// <summary>
        /// The email address to receive a copy of the email notifications related to this service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("automaticEmailCc", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AutomaticEmailCc { get; set; }
        
        /// <summary>
        /// The initial description notes.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("initialDescription", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InitialDescription { get; set; }
        
        /// <summary>
        /// The initial internal analysis notes.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("initialInternalAnalysis", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InitialInternalAnalysis { get; set; }
        
        /// <summary>
        /// The initial resolution notes.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("initialResolution", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InitialResolution { get; set; }

        public string InitialDescriptionFrom { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("contactEmailLookup", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ContactEmailLookup { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("processNotifications", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProcessNotifications { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("skipCallback", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SkipCallback { get; set; }
        
        /// <summary>
        /// The date the service ticket is closed.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("closedDate", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClosedDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("closedBy", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClosedBy { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("closedFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedFlag { get; set; }
        
        /// <summary>
        /// The total hours for service ticket time entries.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("actualHours", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ActualHours { get; set; }
        
        /// <summary>
        /// Indicates whether supervisor has approved the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("approved", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Approved { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedExpenseCost", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedExpenseCost { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedExpenseRevenue", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedExpenseRevenue { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedProductCost", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedProductCost { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedProductRevenue", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedProductRevenue { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedTimeCost", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedTimeCost { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedTimeRevenue", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedTimeRevenue { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("billingMethod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketBillingMethod? BillingMethod { get; set; }
        
        /// <summary>
        /// The total billing amount for the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("billingAmount", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BillingAmount { get; set; }
        
        /// <summary>
        /// The hourly rate being charged.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("hourlyRate", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? HourlyRate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("subBillingMethod", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketSubBillingMethod? SubBillingMethod { get; set; }
        
        /// <summary>
        /// The total sub-billing amount.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("subBillingAmount", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SubBillingAmount { get; set; }
        
        /// <summary>
        /// The date the sub-contractor accepted the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("subDateAccepted", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SubDateAccepted { get; set; }

        public string DateResolved { get; set; }

        public string DateResplan { get; set; }

        public string DateResponded { get; set; }

        public int? ResolveMinutes { get; set; }

        public int? ResPlanMinutes { get; set; }

        public int? RespondMinutes { get; set; }

        public System.DateTimeOffset RespondByGoalUTC { get; set; }

        public System.DateTimeOffset ResplanGoalUTC { get; set; }

        public System.DateTimeOffset ResolutionGoalUTC { get; set; }

        public int? EscalationLastUpdateMinutes { get; set; }
        
        public bool? IsInSla { get; set; }
        
        /// <summary>
        /// The knowledge base article linked to the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("knowledgeBaseLinkId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? KnowledgeBaseLinkId { get; set; }
        
        /// <summary>
        /// The resource member IDs assigned to the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("resources", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Resources { get; set; }

        public int? ParentTicketId { get; set; }

        public bool? HasChildTicket { get; set; }

        public bool? HasMergedChildTicketFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("knowledgeBaseLinkType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketKnowledgeBaseLinkType? KnowledgeBaseLinkType { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("billTime", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketBillTime? BillTime { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("billExpenses", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketBillExpenses? BillExpenses { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("billProducts", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketBillProducts? BillProducts { get; set; }
        
        /// <summary>
        /// The type of the predecessor ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("predecessorType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TicketPredecessorType? PredecessorType { get; set; }
        
        /// <summary>
        /// The unique identifier of the predecessor ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("predecessorId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PredecessorId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("predecessorClosedFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PredecessorClosedFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("lagDays", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LagDays { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("lagNonworkingDaysFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LagNonworkingDaysFlag { get; set; }
        
        /// <summary>
        /// The estimated start date and time of the service ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("estimatedStartDate", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset EstimatedStartDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("duration", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Duration { get; set; }
        
        /// <summary>
        /// Service ticket location.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("location", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference Location { get; set; }
        
        /// <summary>
        /// The service ticket's department.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("department", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference Department { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("mobileGuid", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? MobileGuid { get; set; }
        
        /// <summary>
        /// Chosen Service Level Agreement (SLA) in place for this ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("sla", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public SLAReference Sla { get; set; }

        public string SlaStatus { get; set; }
        
        /// <summary>
        /// Flag indicating if this ticket is a request for change.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("requestForChangeFlag", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RequestForChangeFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("currency", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference Currency { get; set; }

        public TicketReference MergedParentTicket { get; set; }
        
        /// <summary>
        /// The integrator tags associated with this ticket
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("integratorTags", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> IntegratorTags { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("_info", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        public string EscalationStartDateUTC { get; set; }

        public int? EscalationLevel { get; set; }

        public int? MinutesBeforeWaiting { get; set; }

        public int? RespondedSkippedMinutes { get; set; }

        public int? ResplanSkippedMinutes { get; set; }

        public double? RespondedHours { get; set; }

        public string RespondedBy { get; set; }

        public double? ResplanHours { get; set; }

        public string ResplanBy { get; set; }

        public double? ResolutionHours { get; set; }

        public string ResolvedBy { get; set; }

        public int? MinutesWaiting { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("customFields", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<CustomFieldValue> CustomFields { get; set; }
        
        /// <summary>
        /// The company of the ticket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("company", Required=Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public CompanyReference Company { get; set; } = new CompanyReference();
        
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties {
            get {
                return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>());
            }
            set {
                _additionalProperties = value;
            }
        }
    }
}
