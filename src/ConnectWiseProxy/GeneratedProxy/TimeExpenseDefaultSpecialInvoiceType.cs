namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TimeExpenseDefaultSpecialInvoiceType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Agreement")]
        Agreement = 0,
        [System.Runtime.Serialization.EnumMember(Value = "CreditMemo")]
        CreditMemo = 1,
        [System.Runtime.Serialization.EnumMember(Value = "DownPayment")]
        DownPayment = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Miscellaneous")]
        Miscellaneous = 3,
        [System.Runtime.Serialization.EnumMember(Value = "Progress")]
        Progress = 4,
        [System.Runtime.Serialization.EnumMember(Value = "Standard")]
        Standard = 5,
        [System.Runtime.Serialization.EnumMember(Value = "Consolidated")]
        Consolidated = 6,
    }
}
