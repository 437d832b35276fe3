#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'true' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591: Missing XML comment for publicly visible type or member ..."
#pragma warning disable 8073 // Disable "CS8073: The result of the expression is always 'false' since a value of type 'T' is never equal to 'null' of type 'T?'"
#pragma warning disable 3016 // Disable "CS3016: Arrays as attribute arguments is not CLS-compliant"
#pragma warning disable 8600 // Disable "CS8600: Converting null literal or possible null value to non-nullable type"
#pragma warning disable 8601 // Disable "CS8601: Possible null reference assignment."
#pragma warning disable 8602 // Disable "CS8602: Dereference of a possibly null reference."
#pragma warning disable 8603 // Disable "CS8603: Possible null reference return."
#pragma warning disable 8604 // Disable "CS8604: Possible null reference argument for parameter"
#pragma warning disable 8625 // Disable "CS8625: Cannot convert null literal to non-nullable reference type."
#pragma warning disable 8765 // Disable "CS8765: Nullability of type of parameter doesn't match overridden member (possibly because of nullability attributes)."


namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    /// <summary>
    /// Syncing audit type
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimeSheetAuditType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"CloseDate")]
        CloseDate = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Conversion")]
        Conversion = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Document")]
        Document = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Forecast")]
        Forecast = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Note")]
        Note = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Notes")]
        Notes = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Opportunity")]
        Opportunity = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Products")]
        Products = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Stage")]
        Stage = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"Status")]
        Status = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"Surveys")]
        Surveys = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"Team")]
        Team = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"Tracks")]
        Tracks = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"Configuration")]
        Configuration = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"ConfigurationQuestions")]
        ConfigurationQuestions = 17,
        [System.Runtime.Serialization.EnumMember(Value = @"DeviceBackupDetails")]
        DeviceBackupDetails = 18,
        [System.Runtime.Serialization.EnumMember(Value = @"Tickets")]
        Tickets = 19,
        [System.Runtime.Serialization.EnumMember(Value = @"Subject")]
        Subject = 20,
        [System.Runtime.Serialization.EnumMember(Value = @"ActivityOverview")]
        ActivityOverview = 21,
        [System.Runtime.Serialization.EnumMember(Value = @"Schedule")]
        Schedule = 22,
        [System.Runtime.Serialization.EnumMember(Value = @"Resources")]
        Resources = 23,
        [System.Runtime.Serialization.EnumMember(Value = @"ExpenseEntry")]
        ExpenseEntry = 24,
        [System.Runtime.Serialization.EnumMember(Value = @"Member")]
        Member = 25,
        [System.Runtime.Serialization.EnumMember(Value = @"Date")]
        Date = 26,
        [System.Runtime.Serialization.EnumMember(Value = @"Classification")]
        Classification = 27,
        [System.Runtime.Serialization.EnumMember(Value = @"Amount")]
        Amount = 28,
        [System.Runtime.Serialization.EnumMember(Value = @"ExpenseType")]
        ExpenseType = 29,
        [System.Runtime.Serialization.EnumMember(Value = @"WorkType")]
        WorkType = 30,
        [System.Runtime.Serialization.EnumMember(Value = @"WorkRole")]
        WorkRole = 31,
        [System.Runtime.Serialization.EnumMember(Value = @"Mileage")]
        Mileage = 32,
        [System.Runtime.Serialization.EnumMember(Value = @"Billing")]
        Billing = 33,
        [System.Runtime.Serialization.EnumMember(Value = @"ExpenseHeader")]
        ExpenseHeader = 34,
        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 35,
        [System.Runtime.Serialization.EnumMember(Value = @"TimeEntry")]
        TimeEntry = 36,
        [System.Runtime.Serialization.EnumMember(Value = @"TicketStatus")]
        TicketStatus = 37,
        [System.Runtime.Serialization.EnumMember(Value = @"DateTime")]
        DateTime = 38,
        [System.Runtime.Serialization.EnumMember(Value = @"DeductHours")]
        DeductHours = 39,
        [System.Runtime.Serialization.EnumMember(Value = @"ActualHours")]
        ActualHours = 40,
        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 41,
        [System.Runtime.Serialization.EnumMember(Value = @"CompanyFinance")]
        CompanyFinance = 42,
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 43,
        [System.Runtime.Serialization.EnumMember(Value = @"SalesOrder")]
        SalesOrder = 44,
        [System.Runtime.Serialization.EnumMember(Value = @"Shipping")]
        Shipping = 45,
        [System.Runtime.Serialization.EnumMember(Value = @"Profile")]
        Profile = 46,
        [System.Runtime.Serialization.EnumMember(Value = @"Group")]
        Group = 47,
        [System.Runtime.Serialization.EnumMember(Value = @"GroupContact")]
        GroupContact = 48,
        [System.Runtime.Serialization.EnumMember(Value = @"GroupCompany")]
        GroupCompany = 49,
        [System.Runtime.Serialization.EnumMember(Value = @"Options")]
        Options = 50,
        [System.Runtime.Serialization.EnumMember(Value = @"Site")]
        Site = 51,
        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 52,
        [System.Runtime.Serialization.EnumMember(Value = @"Addition")]
        Addition = 53,
        [System.Runtime.Serialization.EnumMember(Value = @"Adjustment")]
        Adjustment = 54,
        [System.Runtime.Serialization.EnumMember(Value = @"Microsoft365")]
        Microsoft365 = 55,
        [System.Runtime.Serialization.EnumMember(Value = @"API")]
        API = 56,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectFinance")]
        ProjectFinance = 57,
        [System.Runtime.Serialization.EnumMember(Value = @"CompanyProfile")]
        CompanyProfile = 58,
        [System.Runtime.Serialization.EnumMember(Value = @"CompanyTeam")]
        CompanyTeam = 59,
        [System.Runtime.Serialization.EnumMember(Value = @"CompanyMgmt")]
        CompanyMgmt = 60,
        [System.Runtime.Serialization.EnumMember(Value = @"InvoiceTotal")]
        InvoiceTotal = 61,
        [System.Runtime.Serialization.EnumMember(Value = @"BillingInformation")]
        BillingInformation = 62,
        [System.Runtime.Serialization.EnumMember(Value = @"ShippingInformation")]
        ShippingInformation = 63,
        [System.Runtime.Serialization.EnumMember(Value = @"BillingStatus")]
        BillingStatus = 64,
        [System.Runtime.Serialization.EnumMember(Value = @"Location")]
        Location = 65,
        [System.Runtime.Serialization.EnumMember(Value = @"Department")]
        Department = 66,
        [System.Runtime.Serialization.EnumMember(Value = @"Territory")]
        Territory = 67,
        [System.Runtime.Serialization.EnumMember(Value = @"Payment")]
        Payment = 68,
        [System.Runtime.Serialization.EnumMember(Value = @"Credit")]
        Credit = 69,
        [System.Runtime.Serialization.EnumMember(Value = @"SubcontractorInformation")]
        SubcontractorInformation = 70,
        [System.Runtime.Serialization.EnumMember(Value = @"InvoicingParameters")]
        InvoicingParameters = 71,
        [System.Runtime.Serialization.EnumMember(Value = @"ApplicationParameters")]
        ApplicationParameters = 72,
        [System.Runtime.Serialization.EnumMember(Value = @"Finance")]
        Finance = 73,
        [System.Runtime.Serialization.EnumMember(Value = @"Invoicing")]
        Invoicing = 74,
        [System.Runtime.Serialization.EnumMember(Value = @"Email")]
        Email = 75,
        [System.Runtime.Serialization.EnumMember(Value = @"Batching")]
        Batching = 76,
        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBase")]
        KnowledgeBase = 77,
        [System.Runtime.Serialization.EnumMember(Value = @"KbArticle")]
        KbArticle = 78,
        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBaseApproval")]
        KnowledgeBaseApproval = 79,
        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBaseTicket")]
        KnowledgeBaseTicket = 80,
        [System.Runtime.Serialization.EnumMember(Value = @"ManageNetwork")]
        ManageNetwork = 81,
        [System.Runtime.Serialization.EnumMember(Value = @"Tasks")]
        Tasks = 82,
        [System.Runtime.Serialization.EnumMember(Value = @"CustomField")]
        CustomField = 83,
        [System.Runtime.Serialization.EnumMember(Value = @"ScreenConnect")]
        ScreenConnect = 84,
        [System.Runtime.Serialization.EnumMember(Value = @"SLA")]
        SLA = 85,
        [System.Runtime.Serialization.EnumMember(Value = @"Ticket")]
        Ticket = 86,
        [System.Runtime.Serialization.EnumMember(Value = @"Workflow")]
        Workflow = 87,
        [System.Runtime.Serialization.EnumMember(Value = @"Record")]
        Record = 88,
        [System.Runtime.Serialization.EnumMember(Value = @"CombinedTickets")]
        CombinedTickets = 89,
        [System.Runtime.Serialization.EnumMember(Value = @"Template")]
        Template = 90,
        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 91,
        [System.Runtime.Serialization.EnumMember(Value = @"Meeting")]
        Meeting = 92,
        [System.Runtime.Serialization.EnumMember(Value = @"RmaOverview")]
        RmaOverview = 93,
        [System.Runtime.Serialization.EnumMember(Value = @"ReturnedBy")]
        ReturnedBy = 94,
        [System.Runtime.Serialization.EnumMember(Value = @"PurchasedFromVendor")]
        PurchasedFromVendor = 95,
        [System.Runtime.Serialization.EnumMember(Value = @"WarrantyVendor")]
        WarrantyVendor = 96,
        [System.Runtime.Serialization.EnumMember(Value = @"RepairVendor")]
        RepairVendor = 97,
        [System.Runtime.Serialization.EnumMember(Value = @"AdditionalDetails")]
        AdditionalDetails = 98,
        [System.Runtime.Serialization.EnumMember(Value = @"TicketTemplate")]
        TicketTemplate = 99,
        [System.Runtime.Serialization.EnumMember(Value = @"AutoGeneration")]
        AutoGeneration = 100,
        [System.Runtime.Serialization.EnumMember(Value = @"TimeInternalNote")]
        TimeInternalNote = 101,
        [System.Runtime.Serialization.EnumMember(Value = @"TimeDiscussion")]
        TimeDiscussion = 102,
        [System.Runtime.Serialization.EnumMember(Value = @"TimeInternal")]
        TimeInternal = 103,
        [System.Runtime.Serialization.EnumMember(Value = @"TimeResolution")]
        TimeResolution = 104,
        [System.Runtime.Serialization.EnumMember(Value = @"MemberTemplate")]
        MemberTemplate = 105,
        [System.Runtime.Serialization.EnumMember(Value = @"Delegation")]
        Delegation = 106,
        [System.Runtime.Serialization.EnumMember(Value = @"Skill")]
        Skill = 107,
        [System.Runtime.Serialization.EnumMember(Value = @"Certification")]
        Certification = 108,
        [System.Runtime.Serialization.EnumMember(Value = @"Accrual")]
        Accrual = 109,
        [System.Runtime.Serialization.EnumMember(Value = @"ApiKey")]
        ApiKey = 110,
        [System.Runtime.Serialization.EnumMember(Value = @"Login")]
        Login = 111,
        [System.Runtime.Serialization.EnumMember(Value = @"Notifications")]
        Notifications = 112,
        [System.Runtime.Serialization.EnumMember(Value = @"System")]
        System = 113,
        [System.Runtime.Serialization.EnumMember(Value = @"ServiceBoard")]
        ServiceBoard = 114,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectBoard")]
        ProjectBoard = 115,
        [System.Runtime.Serialization.EnumMember(Value = @"Scheduling")]
        Scheduling = 116,
        [System.Runtime.Serialization.EnumMember(Value = @"TimeBillingExpense")]
        TimeBillingExpense = 117,
        [System.Runtime.Serialization.EnumMember(Value = @"CRM")]
        CRM = 118,
        [System.Runtime.Serialization.EnumMember(Value = @"Procurement")]
        Procurement = 119,
        [System.Runtime.Serialization.EnumMember(Value = @"JobRole")]
        JobRole = 120,
        [System.Runtime.Serialization.EnumMember(Value = @"Details")]
        Details = 121,
        [System.Runtime.Serialization.EnumMember(Value = @"Authentication")]
        Authentication = 122,
    }

    /// <summary>
    /// Time sheet statuses
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimeSheetStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Open")]
        Open = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Rejected")]
        Rejected = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"PendingApproval")]
        PendingApproval = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"ErrorsCorrected")]
        ErrorsCorrected = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"PendingProjectApproval")]
        PendingProjectApproval = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"ApprovedByTierOne")]
        ApprovedByTierOne = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"RejectBySecondTier")]
        RejectBySecondTier = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"ApprovedByTierTwo")]
        ApprovedByTierTwo = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"ReadyToBill")]
        ReadyToBill = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Billed")]
        Billed = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"WrittenOff")]
        WrittenOff = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"BilledAgreement")]
        BilledAgreement = 11,
    }

    /// <summary>
    /// Time sheet updaate approval types
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimeSheetTierUpdateApprovalType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DataEntry")]
        DataEntry = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Tier1Update")]
        Tier1Update = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Tier2Update")]
        Tier2Update = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Billing")]
        Billing = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"MonthlySummary")]
        MonthlySummary = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"SalesActivity")]
        SalesActivity = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Schedule")]
        Schedule = 8,
    }

    /// <summary>
    /// The action to apply to the company.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TrackActionNotifyType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"CreateActivity")]
        CreateActivity = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"SendEmail")]
        SendEmail = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"AddToGroup")]
        AddToGroup = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"AttachTrack")]
        AttachTrack = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"ChangeCompanyStatus")]
        ChangeCompanyStatus = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"CreateServiceTicket")]
        CreateServiceTicket = 5,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum Type
    {
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Ticket")]
        Ticket = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Opportunity")]
        Opportunity = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Time")]
        Time = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"ProductCatalog")]
        ProductCatalog = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTicket")]
        ProjectTicket = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Purchasing")]
        Purchasing = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Configuration")]
        Configuration = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Schedule")]
        Schedule = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"AgreementAddition")]
        AgreementAddition = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"Expense")]
        Expense = 17,
        [System.Runtime.Serialization.EnumMember(Value = @"ProductItem")]
        ProductItem = 18,
        [System.Runtime.Serialization.EnumMember(Value = @"Survey")]
        Survey = 19,
        [System.Runtime.Serialization.EnumMember(Value = @"Member")]
        Member = 20,
        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrderLineItem")]
        PurchaseOrderLineItem = 21,
        [System.Runtime.Serialization.EnumMember(Value = @"Site")]
        Site = 22,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum Type2
    {
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Ticket")]
        Ticket = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Opportunity")]
        Opportunity = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Time")]
        Time = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"ProductCatalog")]
        ProductCatalog = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTicket")]
        ProjectTicket = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Purchasing")]
        Purchasing = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Configuration")]
        Configuration = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Schedule")]
        Schedule = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"AgreementAddition")]
        AgreementAddition = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"Expense")]
        Expense = 17,
        [System.Runtime.Serialization.EnumMember(Value = @"ProductItem")]
        ProductItem = 18,
        [System.Runtime.Serialization.EnumMember(Value = @"Survey")]
        Survey = 19,
        [System.Runtime.Serialization.EnumMember(Value = @"Member")]
        Member = 20,
        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrderLineItem")]
        PurchaseOrderLineItem = 21,
        [System.Runtime.Serialization.EnumMember(Value = @"Site")]
        Site = 22,
    }

    /// <summary>
    /// Type of expense to report the expense (default=Expense)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UnpostedExpenseClassification
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NonReimbursable")]
        NonReimbursable = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Reimbursable")]
        Reimbursable = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Personal")]
        Personal = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UnpostedExpenseGlType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AP")]
        AP = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"AR")]
        AR = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"EE")]
        EE = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"EI")]
        EI = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"EO")]
        EO = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"IA")]
        IA = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"IT")]
        IT = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"P")]
        P = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"PF")]
        PF = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"R")]
        R = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"RA")]
        RA = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"RD")]
        RD = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"RE")]
        RE = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"RP")]
        RP = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"ST")]
        ST = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"SD")]
        SD = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"ET")]
        ET = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"FT")]
        FT = 17,
        [System.Runtime.Serialization.EnumMember(Value = @"PT")]
        PT = 18,
        [System.Runtime.Serialization.EnumMember(Value = @"WP")]
        WP = 19,
        [System.Runtime.Serialization.EnumMember(Value = @"WR")]
        WR = 20,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UnpostedInvoiceInvoiceType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"CreditMemo")]
        CreditMemo = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"DownPayment")]
        DownPayment = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Miscellaneous")]
        Miscellaneous = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Progress")]
        Progress = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Standard")]
        Standard = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Consolidated")]
        Consolidated = 6,
    }

    /// <summary>
    /// Type of payments to be included
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UnpostedPaymentsSource
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Default")]
        Default = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"WisePay")]
        WisePay = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UnpostedProcurementProcurementType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Purchase")]
        Purchase = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Adjustment")]
        Adjustment = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Transfer")]
        Transfer = 2,
    }

    /// <summary>
    /// Date=Date Entries; EntryField=Entry Fields; List=Pick Lists; Option=Settings Options
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UserDefinedFieldEntryTypeIdentifier
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Date")]
        Date = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"EntryField")]
        EntryField = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"List")]
        List = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Option")]
        Option = 3,
    }

    /// <summary>
    /// TextArea=Text Area; Button=Action Button; Currency=Currency; Date=Date; Hyperlink=Hyperlink; IPAddress=IP Address; Checkbox=Checkbox; Number=Integer; Percent=Percent; PhoneNumber=Phone Number; Text=Text Box; Password=Password
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UserDefinedFieldFieldTypeIdentifier
    {
        [System.Runtime.Serialization.EnumMember(Value = @"TextArea")]
        TextArea = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Button")]
        Button = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Currency")]
        Currency = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Date")]
        Date = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Hyperlink")]
        Hyperlink = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"IPAddress")]
        IPAddress = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Checkbox")]
        Checkbox = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Number")]
        Number = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Percent")]
        Percent = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"PhoneNumber")]
        PhoneNumber = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Text")]
        Text = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Password")]
        Password = 11,
    }

    /// <summary>
    /// Date=Date Entries; EntryField=Entry Fields; List=Pick Lists; Option=Settings Options
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UserDefinedFieldInfoEntryTypeIdentifier
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Date")]
        Date = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"EntryField")]
        EntryField = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"List")]
        List = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Option")]
        Option = 3,
    }

    /// <summary>
    /// TextArea=Text Area; Button=Action Button; Currency=Currency; Date=Date; Hyperlink=Hyperlink; IPAddress=IP Address; Checkbox=Checkbox; Number=Integer; Percent=Percent; PhoneNumber=Phone Number; Text=Text Box; Password=Password
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum UserDefinedFieldInfoFieldTypeIdentifier
    {
        [System.Runtime.Serialization.EnumMember(Value = @"TextArea")]
        TextArea = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Button")]
        Button = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Currency")]
        Currency = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Date")]
        Date = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Hyperlink")]
        Hyperlink = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"IPAddress")]
        IPAddress = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Checkbox")]
        Checkbox = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Number")]
        Number = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Percent")]
        Percent = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"PhoneNumber")]
        PhoneNumber = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Text")]
        Text = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Password")]
        Password = 11,
    }

    /// <summary>
    /// (Holiday,PTO,Sick,Vacation)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum WorkTypeAccrualType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Holiday")]
        Holiday = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"PTO")]
        PTO = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Sick")]
        Sick = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Vacation")]
        Vacation = 3,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum WorkTypeBillTime
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,
    }


}

#pragma warning restore  1591
