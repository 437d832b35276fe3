namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ForecastItemForecastType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Other1")]
        Other1 = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Other2")]
        Other2 = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Product")]
        Product = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 4,
    }
}
