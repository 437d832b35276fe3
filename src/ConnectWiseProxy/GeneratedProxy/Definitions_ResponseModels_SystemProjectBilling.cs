/*
 * Declares three billing-default enums that share one set of four members and numbers, plus the
 * billing method enum. Every member serializes as the text in its EnumMember attribute, which
 * equals its name.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {
    
    /// <summary>
    /// ProjectBillExpenses, ProjectBillProducts and ProjectBillTime use identical numbers, so one
    /// can be cast to another through int without changing the member; for example, NoCharge stays
    /// 2.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectBillExpenses
    {
        
        /// <summary>
        /// Billable is 0, so an unset value of any of the three types reads as Billable, not as
        /// NoDefault.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,
        
        /// <summary>
        /// NoDefault is an ordinary member with value 3, not the default value of this type.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,
    }

    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectBillProducts
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,
    }

    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectBillTime
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Billable")]
        Billable = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"DoNotBill")]
        DoNotBill = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoCharge")]
        NoCharge = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoDefault")]
        NoDefault = 3,
    }

    /// <summary>
    /// Four methods numbered 0 to 3; default(ProjectBillingMethod) is ActualRates (0).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProjectBillingMethod
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"ActualRates")]
        ActualRates = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"FixedFee")]
        FixedFee = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotToExceed")]
        NotToExceed = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"OverrideRate")]
        OverrideRate = 3,
    }

}
