namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimePeriodSetupPeriodApplyTo
    {
        [System.Runtime.Serialization.EnumMember(Value = "Both")]
        Both = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Expense")]
        Expense = 1,
        [System.Runtime.Serialization.EnumMember(Value = "Time")]
        Time = 2,
    }
}
