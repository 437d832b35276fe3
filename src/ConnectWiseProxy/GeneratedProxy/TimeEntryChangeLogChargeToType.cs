namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimeEntryChangeLogChargeToType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Company")]
        Company = 0,
        [System.Runtime.Serialization.EnumMember(Value = "ServiceTicket")]
        ServiceTicket = 1,
        [System.Runtime.Serialization.EnumMember(Value = "ProjectTicket")]
        ProjectTicket = 2,
        [System.Runtime.Serialization.EnumMember(Value = "ChargeCode")]
        ChargeCode = 3,
        [System.Runtime.Serialization.EnumMember(Value = "Activity")]
        Activity = 4,
    }
}
