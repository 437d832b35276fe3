namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>InvoiceTemplateHeaderTitleFont enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum InvoiceTemplateHeaderTitleFont
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Regular")]
        Regular = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"RegularBold")]
        RegularBold = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Large")]
        Large = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"LargeBold")]
        LargeBold = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"ExtraLarge")]
        ExtraLarge = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"ExtraLargeBold")]
        ExtraLargeBold = 5,

    }

    /// <summary>InvoiceType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum InvoiceType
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

    /// <summary>LinkInfoScreenLink enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum LinkInfoScreenLink
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"SalesOrder")]
        SalesOrder = 5,

    }

    /// <summary>LinkScreenLink enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum LinkScreenLink
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Company")]
        Company = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Contact")]
        Contact = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Invoice")]
        Invoice = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"PurchaseOrder")]
        PurchaseOrder = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"SalesOrder")]
        SalesOrder = 5,

    }

    /// <summary>M365ContactSyncPropertyPropertyType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum M365ContactSyncPropertyPropertyType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"City")]
        City = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DepartmentContactSync")]
        DepartmentContactSync = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Email")]
        Email = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"DistributionGroup")]
        DistributionGroup = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"JobTitle")]
        JobTitle = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"AssignedLicenses")]
        AssignedLicenses = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"DisplayName")]
        DisplayName = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"OfficeLocation")]
        OfficeLocation = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"CompanyName")]
        CompanyName = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"ReportManager")]
        ReportManager = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"State")]
        State = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"EmployeeType")]
        EmployeeType = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"UserType")]
        UserType = 12,

    }

    /// <summary>ManagementItSolutionType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ManagementItSolutionType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"LevelPlatforms")]
        LevelPlatforms = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"NAble")]
        NAble = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Continuum")]
        Continuum = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Custom")]
        Custom = 3,

    }

    /// <summary>MappedTypeGlType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MappedTypeGlType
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

    /// <summary>MarketplaceImportType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MarketplaceImportType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Agreements")]
        Agreements = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Configurations")]
        Configurations = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"CRMSurveys")]
        CRMSurveys = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomReports")]
        CustomReports = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomerPortalTypes")]
        CustomerPortalTypes = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"HTMLEmailTemplates")]
        HTMLEmailTemplates = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"Products")]
        Products = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectBoards")]
        ProjectBoards = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTemplates")]
        ProjectTemplates = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"ReportWriterReports")]
        ReportWriterReports = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceBoards")]
        ServiceBoards = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"TicketTemplates")]
        TicketTemplates = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"Views")]
        Views = 12,

    }

    /// <summary>MemberAccrualAccrualType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MemberAccrualAccrualType
    {
        /// <summary>Holiday</summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Holiday")]
        Holiday = 0,

        /// <summary>PTO</summary>
        [System.Runtime.Serialization.EnumMember(Value = @"PTO")]
        PTO = 1,

        /// <summary>Sick</summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Sick")]
        Sick = 2,

        /// <summary>Vacation</summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Vacation")]
        Vacation = 3,

    }

    /// <summary>MemberInfoLicenseClass enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MemberInfoLicenseClass
    {
        [System.Runtime.Serialization.EnumMember(Value = @"A")]
        A = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"C")]
        C = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"F")]
        F = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"X")]
        X = 3,

    }

    /// <summary>MemberLicenseClass enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MemberLicenseClass
    {
        [System.Runtime.Serialization.EnumMember(Value = @"A")]
        A = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"C")]
        C = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"F")]
        F = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"X")]
        X = 3,

    }

    /// <summary>MemberNotificationSettingNotificationTrigger enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MemberNotificationSettingNotificationTrigger
    {
        [System.Runtime.Serialization.EnumMember(Value = @"ActivityStatusReq")]
        ActivityStatusReq = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomerUpdated")]
        CustomerUpdated = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"ExpenseReport")]
        ExpenseReport = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"TicketStatusChange")]
        TicketStatusChange = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"TicketStatusRequest")]
        TicketStatusRequest = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"TimeNagApprover")]
        TimeNagApprover = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"TimeNagMember")]
        TimeNagMember = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"TimeSheet")]
        TimeSheet = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"WorkflowRules")]
        WorkflowRules = 8,

    }

    /// <summary>MemberPhoneIntegrationType enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MemberPhoneIntegrationType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"TAPI")]
        TAPI = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"SKYPE")]
        SKYPE = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"TEL")]
        TEL = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"CALLTO")]
        CALLTO = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 4,

    }

    /// <summary>MemberSkillSkillLevel enum</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MemberSkillSkillLevel
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Beginner")]
        Beginner = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Intermediate")]
        Intermediate = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Advanced")]
        Advanced = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Expert")]
        Expert = 3,

    }

}
