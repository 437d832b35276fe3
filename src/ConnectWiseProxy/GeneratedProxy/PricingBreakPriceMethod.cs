/*
 * Declares the price method for pricing breaks with the same names, numbers and text as
 * ProductItemPriceMethod. A cast through int maps each member to its namesake; for example,
 * PercentMarkdownFromPrice stays 2. FlatRateForRange (0) is the default.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {
    
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PricingBreakPriceMethod
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"FlatRateForRange")]
        FlatRateForRange = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"PercentMarkupFromCost")]
        PercentMarkupFromCost = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"PercentMarkdownFromPrice")]
        PercentMarkdownFromPrice = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"PricePerUnit")]
        PricePerUnit = 3,
    }
    
}
