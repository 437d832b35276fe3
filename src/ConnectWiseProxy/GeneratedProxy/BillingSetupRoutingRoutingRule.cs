namespace ConnectWiseProxy.GeneratedProxy
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.ComponentModel.DataAnnotations;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum BillingSetupRoutingRoutingRule
    {
        [System.Runtime.Serialization.EnumMember(Value = "Account")]
        Account = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Territory")]
        Territory = 1,
        [System.Runtime.Serialization.EnumMember(Value = "Creator")]
        Creator = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Department")]
        Department = 3,
        [System.Runtime.Serialization.EnumMember(Value = "Location")]
        Location = 4,
        [System.Runtime.Serialization.EnumMember(Value = "Member")]
        Member = 5,
        [System.Runtime.Serialization.EnumMember(Value = "Project")]
        Project = 6,
        [System.Runtime.Serialization.EnumMember(Value = "Sales")]
        Sales = 7,
    }
}
