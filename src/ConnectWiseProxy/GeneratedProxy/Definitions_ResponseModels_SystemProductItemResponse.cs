/*
 * Declares the pricing method, product class and product type enums. A serializer honoring
 * EnumMember reads and writes each member's attribute text, which here equals the member name.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {

    /// <summary>
    /// This has the same names and numbers as PricingBreakPriceMethod, so a cast through int maps
    /// each member to its namesake. FlatRateForRange (0) is the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProductItemPriceMethod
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

    /// <summary>
    /// Five classes numbered 0 to 4 in declaration order; Service is 4 in this enum.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProductItemProductClass
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Agreement")]
        Agreement = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Bundle")]
        Bundle = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Inventory")]
        Inventory = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonInventory")]
        NonInventory = 3,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 4,
    }

    /// <summary>
    /// Service is 3 in this enum but 4 in ProductItemProductClass, so
    /// (ProductItemProductClass)(int)ProductTypeTypeXref.Service gives NonInventory (3). Only
    /// matching by name carries Service across.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ProductTypeTypeXref
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"InventoryPart")]
        InventoryPart = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonInventoryPart")]
        NonInventoryPart = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"OtherCharge")]
        OtherCharge = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Service")]
        Service = 3,
    }

}
