namespace ConnectWiseProxy.GeneratedProxy
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.ComponentModel.DataAnnotations;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum AgreementTypeApplicationCycle
    {
        [System.Runtime.Serialization.EnumMember(Value = "Contract2Weeks")]
        Contract2Weeks = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Contract4Weeks")]
        Contract4Weeks = 1,
        [System.Runtime.Serialization.EnumMember(Value = "ContractYear")]
        ContractYear = 2,
        [System.Runtime.Serialization.EnumMember(Value = "CalendarMonth")]
        CalendarMonth = 3,
        [System.Runtime.Serialization.EnumMember(Value = "CalendarQuarter")]
        CalendarQuarter = 4,
        [System.Runtime.Serialization.EnumMember(Value = "CalendarWeek")]
        CalendarWeek = 5,
        [System.Runtime.Serialization.EnumMember(Value = "ContractQuarter")]
        ContractQuarter = 6,
        [System.Runtime.Serialization.EnumMember(Value = "CalendarYear")]
        CalendarYear = 7,
    }
}
