namespace ConnectWiseProxy.GeneratedProxy
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.ComponentModel.DataAnnotations;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum AgreementPeriodType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Current")]
        Current = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Future")]
        Future = 1,
        [System.Runtime.Serialization.EnumMember(Value = "Both")]
        Both = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Undefined")]
        Undefined = 3,
    }
}
