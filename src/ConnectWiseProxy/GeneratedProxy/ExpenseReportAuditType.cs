namespace ConnectWiseProxy.GeneratedProxy;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
public enum ExpenseReportAuditType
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
