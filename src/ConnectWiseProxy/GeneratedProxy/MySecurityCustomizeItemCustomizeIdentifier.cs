/*
 * Declares an eighteen-member enum of customize identifiers. Each member serializes as the text in
 * its EnumMember attribute, which equals the member name.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {
    
    /// <summary>
    /// Values run from 0 to 17 without gaps. The nine members ending in Reports fill 0 to 8, so a
    /// value of 8 or less picks out exactly the report entries as declared.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MySecurityCustomizeItemCustomizeIdentifier
    {
        
        /// <summary>
        /// CompanyReports is 0 and so is the default value of this type.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"CompanyReports")]
        CompanyReports = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"FinanceReports")]
        FinanceReports = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"MarketingReports")]
        MarketingReports = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"ProcurementReports")]
        ProcurementReports = 3,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"ProjectReports")]
        ProjectReports = 4,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SalesReports")]
        SalesReports = 5,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"ServiceReports")]
        ServiceReports = 6,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SystemReports")]
        SystemReports = 7,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"TimeAndExpenseReports")]
        TimeAndExpenseReports = 8,
        
        /// <summary>
        /// From 9 on, the order groups by area prefix: Company, Finance, Project and Service, then
        /// five System entries from 13 to 17.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"CompanyConfigurations")]
        CompanyConfigurations = 9,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"FinanceAgreements")]
        FinanceAgreements = 10,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"ProjectScheduling")]
        ProjectScheduling = 11,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"ServiceResourceScheduling")]
        ServiceResourceScheduling = 12,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SystemManageHostedApi")]
        SystemManageHostedApi = 13,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SystemMyAccount")]
        SystemMyAccount = 14,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SystemCustomMenuEntry")]
        SystemCustomMenuEntry = 15,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SystemMassMaintenance")]
        SystemMassMaintenance = 16,
        
        /// <summary>
        /// SystemTableSetup is the highest value, 17. A member added after it would take 18 unless
        /// it is numbered explicitly.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"SystemTableSetup")]
        SystemTableSetup = 17,
    }
    
}
