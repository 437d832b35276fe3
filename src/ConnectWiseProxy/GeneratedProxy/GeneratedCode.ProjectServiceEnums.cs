namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectPhaseBillingMethod
    {
        [System.Runtime.Serialization.EnumMember(Value = @"ActualRates")]
        ActualRates = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"FixedFee")]
        FixedFee = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NotToExceed")]
        NotToExceed = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"OverrideRate")]
        OverrideRate = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectPhaseBillTime
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectPhaseBillProducts
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectPhaseBillExpenses
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectTicketBillTime
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectTicketBillProducts
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectTicketBillExpenses
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectTicketSubBillingMethod
    {
        [System.Runtime.Serialization.EnumMember(Value = @"ActualRates")]
        ActualRates = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"FixedFee")]
        FixedFee = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NotToExceed")]
        NotToExceed = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"OverrideRate")]
        OverrideRate = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectTicketKnowledgeBaseLinkType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectIssue")]
        ProjectIssue = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBaseArticle")]
        KnowledgeBaseArticle = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTicket")]
        ProjectTicket = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceTicket")]
        ServiceTicket = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"Time")]
        Time = 5,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PurchaseOrderLineItemReceivedStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Waiting")]
        Waiting = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"FullyReceived")]
        FullyReceived = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"PartiallyReceiveCancelRest")]
        PartiallyReceiveCancelRest = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"PartiallyReceiveCloneRest")]
        PartiallyReceiveCloneRest = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum RecordType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Config")]
        Config = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"Configuration")]
        Configuration = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomImage")]
        CustomImage = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"Document")]
        Document = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"Expense")]
        Expense = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"HTMLTemplate")]
        HTMLTemplate = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"Opportunity")]
        Opportunity = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 12,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectActivity")]
        ProjectActivity = 13,

        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 14,

        [System.Runtime.Serialization.EnumMember(Value = @"Rma")]
        Rma = 15,

        [System.Runtime.Serialization.EnumMember(Value = @"SalesOrder")]
        SalesOrder = 16,

        [System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 17,

        [System.Runtime.Serialization.EnumMember(Value = @"Ticket")]
        Ticket = 18,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTicket")]
        ProjectTicket = 19,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceTemplate")]
        ServiceTemplate = 20,

        [System.Runtime.Serialization.EnumMember(Value = @"StandardServiceTemplate")]
        StandardServiceTemplate = 21,

        [System.Runtime.Serialization.EnumMember(Value = @"SrDetail")]
        SrDetail = 22,

        [System.Runtime.Serialization.EnumMember(Value = @"TimeEntry")]
        TimeEntry = 23,

        [System.Runtime.Serialization.EnumMember(Value = @"JobHeader")]
        JobHeader = 24,

        [System.Runtime.Serialization.EnumMember(Value = @"MarketingManagerAudit")]
        MarketingManagerAudit = 25,

        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBase")]
        KnowledgeBase = 26,

        [System.Runtime.Serialization.EnumMember(Value = @"ToolbarIcon")]
        ToolbarIcon = 27,

        [System.Runtime.Serialization.EnumMember(Value = @"Meeting")]
        Meeting = 28,

        [System.Runtime.Serialization.EnumMember(Value = @"MeetingNote")]
        MeetingNote = 29,

        [System.Runtime.Serialization.EnumMember(Value = @"ProductSetup")]
        ProductSetup = 30,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTemplateTicket")]
        ProjectTemplateTicket = 31,

        [System.Runtime.Serialization.EnumMember(Value = @"BillingSetup")]
        BillingSetup = 32,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceBoard")]
        ServiceBoard = 33,

        [System.Runtime.Serialization.EnumMember(Value = @"WordTemplate")]
        WordTemplate = 34,

        [System.Runtime.Serialization.EnumMember(Value = @"Member")]
        Member = 35,

        [System.Runtime.Serialization.EnumMember(Value = @"PortalImagePortalLogo")]
        PortalImagePortalLogo = 36,

        [System.Runtime.Serialization.EnumMember(Value = @"PortalImageReportLogo")]
        PortalImageReportLogo = 37,

        [System.Runtime.Serialization.EnumMember(Value = @"TopNavigationLogo")]
        TopNavigationLogo = 38,

        [System.Runtime.Serialization.EnumMember(Value = @"PhaseStatus")]
        PhaseStatus = 39,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectStatus")]
        ProjectStatus = 40,

        [System.Runtime.Serialization.EnumMember(Value = @"TicketStatus")]
        TicketStatus = 41,

        [System.Runtime.Serialization.EnumMember(Value = @"Schedule")]
        Schedule = 42,

        [System.Runtime.Serialization.EnumMember(Value = @"Priority")]
        Priority = 43,

        [System.Runtime.Serialization.EnumMember(Value = @"Unassigned")]
        Unassigned = 44,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum RecordType2
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Config")]
        Config = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"Configuration")]
        Configuration = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomImage")]
        CustomImage = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"Document")]
        Document = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"Expense")]
        Expense = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"HTMLTemplate")]
        HTMLTemplate = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"Opportunity")]
        Opportunity = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 12,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectActivity")]
        ProjectActivity = 13,

        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 14,

        [System.Runtime.Serialization.EnumMember(Value = @"Rma")]
        Rma = 15,

        [System.Runtime.Serialization.EnumMember(Value = @"SalesOrder")]
        SalesOrder = 16,

        [System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 17,

        [System.Runtime.Serialization.EnumMember(Value = @"Ticket")]
        Ticket = 18,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTicket")]
        ProjectTicket = 19,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceTemplate")]
        ServiceTemplate = 20,

        [System.Runtime.Serialization.EnumMember(Value = @"StandardServiceTemplate")]
        StandardServiceTemplate = 21,

        [System.Runtime.Serialization.EnumMember(Value = @"SrDetail")]
        SrDetail = 22,

        [System.Runtime.Serialization.EnumMember(Value = @"TimeEntry")]
        TimeEntry = 23,

        [System.Runtime.Serialization.EnumMember(Value = @"JobHeader")]
        JobHeader = 24,

        [System.Runtime.Serialization.EnumMember(Value = @"MarketingManagerAudit")]
        MarketingManagerAudit = 25,

        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBase")]
        KnowledgeBase = 26,

        [System.Runtime.Serialization.EnumMember(Value = @"ToolbarIcon")]
        ToolbarIcon = 27,

        [System.Runtime.Serialization.EnumMember(Value = @"Meeting")]
        Meeting = 28,

        [System.Runtime.Serialization.EnumMember(Value = @"MeetingNote")]
        MeetingNote = 29,

        [System.Runtime.Serialization.EnumMember(Value = @"ProductSetup")]
        ProductSetup = 30,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTemplateTicket")]
        ProjectTemplateTicket = 31,

        [System.Runtime.Serialization.EnumMember(Value = @"BillingSetup")]
        BillingSetup = 32,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceBoard")]
        ServiceBoard = 33,

        [System.Runtime.Serialization.EnumMember(Value = @"WordTemplate")]
        WordTemplate = 34,

        [System.Runtime.Serialization.EnumMember(Value = @"Member")]
        Member = 35,

        [System.Runtime.Serialization.EnumMember(Value = @"PortalImagePortalLogo")]
        PortalImagePortalLogo = 36,

        [System.Runtime.Serialization.EnumMember(Value = @"PortalImageReportLogo")]
        PortalImageReportLogo = 37,

        [System.Runtime.Serialization.EnumMember(Value = @"TopNavigationLogo")]
        TopNavigationLogo = 38,

        [System.Runtime.Serialization.EnumMember(Value = @"PhaseStatus")]
        PhaseStatus = 39,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectStatus")]
        ProjectStatus = 40,

        [System.Runtime.Serialization.EnumMember(Value = @"TicketStatus")]
        TicketStatus = 41,

        [System.Runtime.Serialization.EnumMember(Value = @"Schedule")]
        Schedule = 42,

        [System.Runtime.Serialization.EnumMember(Value = @"Priority")]
        Priority = 43,

        [System.Runtime.Serialization.EnumMember(Value = @"Unassigned")]
        Unassigned = 44,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum SLABasedOn
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AllHours")]
        AllHours = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Customer")]
        Customer = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"MyCalendar")]
        MyCalendar = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Custom")]
        Custom = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ScheduleStopwatchBillableOption
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ScheduleStopwatchStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Reset")]
        Reset = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Running")]
        Running = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Paused")]
        Paused = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Stopped")]
        Stopped = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ServiceSignoffCustomFieldDisplaySection
    {
        [System.Runtime.Serialization.EnumMember(Value = @"CustomerInformation")]
        CustomerInformation = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Detail")]
        Detail = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Expenses")]
        Expenses = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Configurations")]
        Configurations = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"AdditionalSignOffFields")]
        AdditionalSignOffFields = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"InternalNotes")]
        InternalNotes = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"Time")]
        Time = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"Products")]
        Products = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"Resolution")]
        Resolution = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"Summary")]
        Summary = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"Tasks")]
        Tasks = 10,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ServiceTemplateBillExpenses
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ServiceEmailTemplateType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Any")]
        Any = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Closed")]
        Closed = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"New")]
        New = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"SalesOrder")]
        SalesOrder = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"RMA")]
        RMA = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"Specific")]
        Specific = 7,

    }

    #pragma warning restore  // Enable all warnings
}
