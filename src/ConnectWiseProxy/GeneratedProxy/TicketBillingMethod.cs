namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TicketBillingMethod
    {
        [System.Runtime.Serialization.EnumMember(Value = @"ActualRates")]
        ActualRates = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"FixedFee")]
        FixedFee = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NotToExceed")]
        NotToExceed = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"OverrideRate")]
        OverrideRate = 3,
    }
}
