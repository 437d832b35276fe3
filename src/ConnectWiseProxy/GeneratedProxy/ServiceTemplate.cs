/*
 * Carries service template, template task and ticket link data between JSON and .NET objects
 * through Newtonsoft.Json, and the classes hold no logic beyond property access. Each JsonProperty
 * attribute fixes a member's JSON name. It also sets whether the member must be present or
 * non-null when read, and whether a null is left out when written. Every class sends JSON members
 * it does not model into its own AdditionalProperties dictionary, so they survive a read followed
 * by a write. ServiceTemplate nests many reference objects. ServiceTemplateTask points at a
 * template and at another task through ServiceTemplateReference and ServiceTemplateTaskReference,
 * and the Info classes carry a smaller subset of fields.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    /// <summary>
    /// ServiceTemplate
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTemplate
    {
        /// <summary>
        /// Only Name, Board, Status and Summary use Required.Always in this class. Reading JSON
        /// that lacks one of them, or holds null for one, throws, and writing while one is null
        /// throws too. Board and Status start as empty objects, but Name and Summary start null, so
        /// a new instance needs both set before it is serialized. Id is a plain int and is never
        /// null, so NullValueHandling.Ignore does not drop it and an unset Id is written as 0. This
        /// field backs AdditionalProperties and stays null until that getter first runs or a
        /// dictionary is assigned.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
    
        /// <summary>
        /// name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }
    
        /// <summary>
        /// board
        /// </summary>
        [Newtonsoft.Json.JsonProperty("board", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public BoardReference Board { get; set; } = new BoardReference();
    
        /// <summary>
        /// status
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public ServiceStatusReference Status { get; set; } = new ServiceStatusReference();
    
        /// <summary>
        /// type
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceTypeReference Type { get; set; }

        /// <summary>
        /// item
        /// </summary>
        [Newtonsoft.Json.JsonProperty("item", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceItemReference Item { get; set; }

        /// <summary>
        /// subtype
        /// </summary>
        [Newtonsoft.Json.JsonProperty("subtype", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceSubTypeReference Subtype { get; set; }

        /// <summary>
        /// serviceLocation
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceLocation", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceLocationReference ServiceLocation { get; set; }

        /// <summary>
        /// source
        /// </summary>
        [Newtonsoft.Json.JsonProperty("source", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceSourceReference Source { get; set; }

        /// <summary>
        /// priority
        /// </summary>
        [Newtonsoft.Json.JsonProperty("priority", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public PriorityReference Priority { get; set; }

        /// <summary>
        /// team
        /// </summary>
        [Newtonsoft.Json.JsonProperty("team", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceTeamReference Team { get; set; }

        /// <summary>
        /// company
        /// </summary>
        [Newtonsoft.Json.JsonProperty("company", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference Company { get; set; }

        /// <summary>
        /// contact
        /// </summary>
        [Newtonsoft.Json.JsonProperty("contact", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference Contact { get; set; }

        /// <summary>
        /// site
        /// </summary>
        [Newtonsoft.Json.JsonProperty("site", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference Site { get; set; }

        /// <summary>
        /// assignedNotifyFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("assignedNotifyFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AssignedNotifyFlag { get; set; }
    
        /// <summary>
        /// location
        /// </summary>
        [Newtonsoft.Json.JsonProperty("location", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference Location { get; set; }

        /// <summary>
        /// department
        /// </summary>
        [Newtonsoft.Json.JsonProperty("department", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference Department { get; set; }

        /// <summary>
        /// summary
        /// </summary>
        [Newtonsoft.Json.JsonProperty("summary", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Summary { get; set; }
    
        /// <summary>
        /// problem
        /// </summary>
        [Newtonsoft.Json.JsonProperty("problem", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Problem { get; set; }
    
        /// <summary>
        /// hoursBudget
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hoursBudget", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? HoursBudget { get; set; }
    
        /// <summary>
        /// hourlyRate
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hourlyRate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? HourlyRate { get; set; }
    
        /// <summary>
        /// internalAnalysis
        /// </summary>
        [Newtonsoft.Json.JsonProperty("internalAnalysis", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InternalAnalysis { get; set; }
    
        /// <summary>
        /// resolution
        /// </summary>
        [Newtonsoft.Json.JsonProperty("resolution", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Resolution { get; set; }
    
        /// <summary>
        /// timeBillableFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeBillableFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeBillableFlag { get; set; }
    
        /// <summary>
        /// expenseBillableFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseBillableFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseBillableFlag { get; set; }
    
        /// <summary>
        /// productBillableFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("productBillableFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProductBillableFlag { get; set; }
    
        /// <summary>
        /// purchaseOrderNumber
        /// </summary>
        [Newtonsoft.Json.JsonProperty("purchaseOrderNumber", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurchaseOrderNumber { get; set; }
    
        /// <summary>
        /// reference
        /// </summary>
        [Newtonsoft.Json.JsonProperty("reference", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Reference { get; set; }
    
        /// <summary>
        /// estimatedExpenseCost
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estimatedExpenseCost", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedExpenseCost { get; set; }
    
        /// <summary>
        /// estimatedExpenseRevenue
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estimatedExpenseRevenue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedExpenseRevenue { get; set; }
    
        /// <summary>
        /// estimatedProductCost
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estimatedProductCost", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedProductCost { get; set; }
    
        /// <summary>
        /// estimatedProductRevenue
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estimatedProductRevenue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedProductRevenue { get; set; }
    
        /// <summary>
        /// estimatedTimeCost
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estimatedTimeCost", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedTimeCost { get; set; }
    
        /// <summary>
        /// estimatedTimeRevenue
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estimatedTimeRevenue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EstimatedTimeRevenue { get; set; }
    
        /// <summary>
        /// This JSON name keeps an underscore, unlike its neighbours, and Newtonsoft writes the
        /// string given here exactly. The C# property can be renamed without effect, but editing
        /// this string changes the JSON. Required.Default lets the member be missing or null on
        /// read, and NullValueHandling.Ignore leaves a null out of the output instead of writing
        /// null. Every bool?, int? and double? in this class behaves the same way. The members
        /// marked DisallowNull differ: they may be absent, but an explicit null for one of them in
        /// the input fails the read.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billComplete_Flag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillComplete_Flag { get; set; }
    
        /// <summary>
        /// billServiceSeparatelyFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billServiceSeparatelyFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillServiceSeparatelyFlag { get; set; }
    
        /// <summary>
        /// billingAmount
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billingAmount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BillingAmount { get; set; }
    
        /// <summary>
        /// billUnapprovedTimeAndExpensesFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billUnapprovedTimeAndExpensesFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillUnapprovedTimeAndExpensesFlag { get; set; }
    
        /// <summary>
        /// overrideFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("overrideFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OverrideFlag { get; set; }
    
        /// <summary>
        /// timeInvoiceFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeInvoiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TimeInvoiceFlag { get; set; }
    
        /// <summary>
        /// expenseInvoiceFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expenseInvoiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpenseInvoiceFlag { get; set; }
    
        /// <summary>
        /// productInvoiceFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("productInvoiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProductInvoiceFlag { get; set; }
    
        /// <summary>
        /// agreement
        /// </summary>
        [Newtonsoft.Json.JsonProperty("agreement", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public AgreementReference Agreement { get; set; }

        /// <summary>
        /// workRole
        /// </summary>
        [Newtonsoft.Json.JsonProperty("workRole", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkRoleReference WorkRole { get; set; }

        /// <summary>
        /// workType
        /// </summary>
        [Newtonsoft.Json.JsonProperty("workType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference WorkType { get; set; }

        /// <summary>
        /// billTime
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billTime", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceTemplateBillTime? BillTime { get; set; }
    
        /// <summary>
        /// billExpenses
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billExpenses", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceTemplateBillExpenses? BillExpenses { get; set; }
    
        /// <summary>
        /// billProducts
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billProducts", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceTemplateBillProducts? BillProducts { get; set; }
    
        /// <summary>
        /// billingMethod
        /// </summary>
        [Newtonsoft.Json.JsonProperty("billingMethod", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceTemplateBillingMethod? BillingMethod { get; set; }
    
        /// <summary>
        /// severity
        /// </summary>
        [Newtonsoft.Json.JsonProperty("severity", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceTemplateSeverity? Severity { get; set; }
    
        /// <summary>
        /// impact
        /// </summary>
        [Newtonsoft.Json.JsonProperty("impact", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceTemplateImpact? Impact { get; set; }

        /// <summary>
        /// assignedBy
        /// </summary>
        [Newtonsoft.Json.JsonProperty("assignedBy", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public MemberReference AssignedBy { get; set; }

        /// <summary>
        /// scheduleDaysBefore
        /// </summary>
        [Newtonsoft.Json.JsonProperty("scheduleDaysBefore", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ScheduleDaysBefore { get; set; }
    
        /// <summary>
        /// serviceDaysBefore
        /// </summary>
        [Newtonsoft.Json.JsonProperty("serviceDaysBefore", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ServiceDaysBefore { get; set; }
    
        /// <summary>
        /// attachScheduleToNewServiceFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("attachScheduleToNewServiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AttachScheduleToNewServiceFlag { get; set; }
    
        /// <summary>
        /// templateFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("templateFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TemplateFlag { get; set; }
    
        /// <summary>
        /// emailContactFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("emailContactFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailContactFlag { get; set; }
    
        /// <summary>
        /// emailResourceFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("emailResourceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailResourceFlag { get; set; }
    
        /// <summary>
        /// emailCCFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("emailCCFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EmailCCFlag { get; set; }
    
        /// <summary>
        /// emailCC
        /// </summary>
        [Newtonsoft.Json.JsonProperty("emailCC", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmailCC { get; set; }
    
        /// <summary>
        /// restrictDownpaymentFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("restrictDownpaymentFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictDownpaymentFlag { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }
    
        /// <summary>
        /// Holds additional information that ConnectWise requires be returned back as part of an update using the associated ConnectWiseId as the key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        /// <summary>
        /// Newtonsoft puts every JSON member that matches no property of this class into this
        /// dictionary when reading, and writes its entries back as ordinary members when writing.
        /// Matching ignores case, so billcomplete_flag, for example, still fills BillComplete_Flag
        /// instead of landing here. Values are typed object, so code that reads them must inspect
        /// or cast them.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Creates an empty Dictionary on first access and keeps returning that same instance.
            // The getter therefore never yields null, and Newtonsoft or a caller can add entries
            // straight away.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Stores the given reference as it is. Assigning null is allowed and only means the
            // next get creates a fresh empty dictionary, so any extra members held before are
            // dropped.
            set { _additionalProperties = value; }
        }


    }

    /// <summary>
    /// A reduced template shape carrying just Id, Name and TemplateFlag plus _info. Name here is
    /// DisallowNull rather than Required.Always as in ServiceTemplate. JSON without a name
    /// therefore reads fine, and a null Name is left out on write; only an explicit null name in
    /// the input throws. Id is a plain int, so it is always written, as 0 if never set.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTemplateInfo
    {
        /// <summary>
        /// Backing store for this class's AdditionalProperties. Each instance owns its own, and it
        /// stays null until the getter first runs or a dictionary is assigned.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
    
        /// <summary>
        /// name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
    
        /// <summary>
        /// templateFlag
        /// </summary>
        [Newtonsoft.Json.JsonProperty("templateFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TemplateFlag { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// This class models only four members. Reading a full template's JSON into it sends
        /// everything else, such as board, status and summary, into this dictionary. A
        /// connectWiseId member also lands here, since the class has no ConnectWiseId property.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Allocates the dictionary on the first read and returns the same one after that, so
            // the result is never null.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Replaces the dictionary with the caller's reference. A null assignment makes the
            // next get start again from an empty dictionary.
            set { _additionalProperties = value; }
        }
    }


    /// <summary>
    /// Names a template by Id, with optional Name and Summary; ServiceTemplateTask stores one of
    /// these in its ServiceTemplate property. Id is int? with Required.Default, so a reference
    /// built without an Id is written with no id member at all, unlike ServiceTemplate, whose int
    /// Id is always written. Summary is DisallowNull here, not Required.Always, so a reference
    /// without one is still accepted on read and write.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTemplateReference
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It is null until first use, and only the
        /// AdditionalProperties accessors touch it.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
    
        /// <summary>
        /// name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
    
        /// <summary>
        /// summary
        /// </summary>
        [Newtonsoft.Json.JsonProperty("summary", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Summary { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Collects JSON members that match none of id, name, summary or _info. For example,
        /// reading {"id":5,"board":{}} sets Id to 5 and leaves one entry keyed board here. That
        /// entry is written back out when the object is serialized again.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Allocates the dictionary the first time it is read, so the getter never returns
            // null; later reads return the same instance.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Takes the caller's dictionary as the new store. Null resets it, so the next get
            // creates an empty one.
            set { _additionalProperties = value; }
        }
    }


    /// <summary>
    /// Describes a template task that refers to its template and to another task through reference
    /// objects. Priority uses Required.AllowNull without NullValueHandling. The read therefore
    /// throws if the priority member is missing altogether, an explicit null is accepted, and a
    /// null Priority is still written as null under default settings. Notes is Required.Default for
    /// JSON, so it may be absent. Its DataAnnotations Required attribute, however, makes validation
    /// reject a null Notes while accepting an empty string.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTemplateTask
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It is null until the getter first runs, and only
        /// those accessors touch it.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
    
        /// <summary>
        /// serviceTemplate
        /// </summary>
        public ServiceTemplateReference ServiceTemplate { get; set; }
    
        /// <summary>
        /// linkedServiceTemplateTask
        /// </summary>
        public ServiceTemplateTaskReference LinkedServiceTemplateTask { get; set; }
    
        /// <summary>
        /// priority
        /// </summary>
        [Newtonsoft.Json.JsonProperty("priority", Required = global::Newtonsoft.Json.Required.AllowNull)]
        public int? Priority { get; set; }
    
        /// <summary>
        /// code
        /// </summary>
        [Newtonsoft.Json.JsonProperty("code", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceCodeReference Code { get; set; }
    
        /// <summary>
        /// notes
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notes", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Notes { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }
    
        /// <summary>
        /// Holds additional information that ConnectWise requires be returned back as part of an update using the associated ConnectWiseId as the key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }
    
        /// <summary>
        /// Holds the ConnectWise Id of the parent task.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("parentConnectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParentConnectWiseId { get; set; }
    
        /// <summary>
        /// Holds the Id of the parent task.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("parentId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }
    
        /// <summary>
        /// Holds the source (service ticket) associated SR_Code_CW_Id entry.
        /// </summary>
        public string SR_CODE_CW_ID { get; set; }

        /// <summary>
        /// ServiceTemplate, LinkedServiceTemplateTask and SR_CODE_CW_ID carry no JsonProperty, yet
        /// Newtonsoft still maps them by their C# names, matching case-insensitively on read. A
        /// serviceTemplate member therefore fills ServiceTemplate instead of landing here. On
        /// write, under default settings, those three use their C# names and are written even when
        /// null. ParentId and ParentConnectWiseId are mapped properties, so matching members fill
        /// them rather than this dictionary.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The first read allocates the dictionary and later reads reuse it, so Newtonsoft and
            // callers never see null here.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Swaps in the caller's dictionary. Setting null discards the stored extra members,
            // and the next get creates an empty dictionary.
            set { _additionalProperties = value; }
        }
    }


    /// <summary>
    /// Names a template task by Id and Name; ServiceTemplateTask uses it for
    /// LinkedServiceTemplateTask. Id is int? with Required.Default and Ignore, so a reference
    /// without an Id is written with no id member. Name, being DisallowNull, may be absent from the
    /// input but may not be null there.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTemplateTaskReference
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It stays null until the getter first runs or a
        /// dictionary is assigned.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
    
        /// <summary>
        /// name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Any other member in the JSON for a linked task, such as summary or notes, is kept here
        /// rather than dropped. It is written back out as a top-level member when the object is
        /// serialized.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Creates the dictionary on demand and caches it in the field, so every later get
            // returns the same non-null instance.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Replaces the cached dictionary. Null is accepted and leads to a new empty one on the
            // next get.
            set { _additionalProperties = value; }
        }
    }


    /// <summary>
    /// Describes a link whose Name and Url are both Required.Always. A read fails when either is
    /// missing or null, and a write fails while either is null. Neither has an initial value, so
    /// both must be set on a new instance. EnabledFlag and LinkText have no JsonProperty, so
    /// Newtonsoft maps them by their C# names and, under default settings, writes them even when
    /// null. LinkText's DataAnnotations Required makes validation reject null but accept an empty
    /// string, though JSON reading does not demand it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTicketLink
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It is null until the getter first runs, and only
        /// those accessors use it.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
    
        /// <summary>
        /// name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }
    
        /// <summary>
        /// enabledFlag
        /// </summary>
        public bool? EnabledFlag { get; set; }
    
        /// <summary>
        /// linkText
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string LinkText { get; set; }
    
        /// <summary>
        /// url
        /// </summary>
        [Newtonsoft.Json.JsonProperty("url", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Url { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }
    
        /// <summary>
        /// Holds additional information that ConnectWise requires be returned back as part of an update using the associated ConnectWiseId as the key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }

        /// <summary>
        /// Collects unmapped JSON members. For example, reading {"name":"a","url":"b","extra":1}
        /// sets Name to "a" and Url to "b" and leaves one entry keyed extra here. A connectWiseId
        /// member fills ConnectWiseId instead, since that property is mapped.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Allocates an empty dictionary the first time it is read and returns that same
            // instance afterwards.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Stores the caller's dictionary reference. Null clears the extra members, and the
            // next get starts a new empty dictionary.
            set { _additionalProperties = value; }
        }
    }


    /// <summary>
    /// A looser form of the same link. Name and Url are DisallowNull instead of Required.Always, so
    /// JSON may omit them and null values are left out on write, and LinkText has no validation
    /// attribute. There is no ConnectWiseId property, so a connectWiseId member in the input goes
    /// to AdditionalProperties. Id is a plain int, so it is written as 0 when never set.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class ServiceTicketLinkInfo
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It stays null until the getter first runs or a
        /// dictionary is assigned.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    

        /// <summary>
        /// id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
    
        /// <summary>
        /// name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
    
        /// <summary>
        /// enabledFlag
        /// </summary>
        public bool? EnabledFlag { get; set; }
    
        /// <summary>
        /// linkText
        /// </summary>
        public string LinkText { get; set; }
    
        /// <summary>
        /// url
        /// </summary>
        [Newtonsoft.Json.JsonProperty("url", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }

        /// <summary>
        /// Holds additional information about the associated response body.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Receives every member not mapped above. Reading a full link's JSON that includes
        /// connectWiseId into this class leaves that value here, and writing puts it back out as a
        /// top-level member.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Creates the dictionary on first access and reuses it, so the getter never returns
            // null.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Replaces the dictionary with the given reference. Assigning null makes the next get
            // create an empty one.
            set { _additionalProperties = value; }
        }
    }
}
