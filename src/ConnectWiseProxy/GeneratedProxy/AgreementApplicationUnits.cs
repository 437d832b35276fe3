namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum AgreementApplicationUnits
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Amount")]
        Amount = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Hours")]
        Hours = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Incidents")]
        Incidents = 2,
    }
}
