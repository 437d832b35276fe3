namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ExpenseReportTierUpdateApprovalType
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
}
