namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum BillingSetupPrefixSuffixFlag
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Prefix")]
        Prefix = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Suffix")]
        Suffix = 1,
    }
}
