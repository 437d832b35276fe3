namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimeEntryBillableOption
    {
        [System.Runtime.Serialization.EnumMember(Value = "Billable")]
        Billable = 0,
        [System.Runtime.Serialization.EnumMember(Value = "DoNotBill")]
        DoNotBill = 1,
        [System.Runtime.Serialization.EnumMember(Value = "NoCharge")]
        NoCharge = 2,
        [System.Runtime.Serialization.EnumMember(Value = "NoDefault")]
        NoDefault = 3,
    }
}
