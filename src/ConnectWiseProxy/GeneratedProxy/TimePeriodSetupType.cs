namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimePeriodSetupType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Weekly")]
        Weekly = 0,
        [System.Runtime.Serialization.EnumMember(Value = "BiWeekly")]
        BiWeekly = 1,
        [System.Runtime.Serialization.EnumMember(Value = "SemiMonthly")]
        SemiMonthly = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Monthly")]
        Monthly = 3,
    }
}
