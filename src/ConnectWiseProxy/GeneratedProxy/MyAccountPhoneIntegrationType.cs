/*
 * Declares the phone integration enum, whose members serialize as the uppercase text in their
 * EnumMember attributes, numbered 0 to 4.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {
    
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MyAccountPhoneIntegrationType
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"TAPI")]
        TAPI = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"SKYPE")]
        SKYPE = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"TEL")]
        TEL = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"CALLTO")]
        CALLTO = 3,
        
        /// <summary>
        /// NONE is 4, not 0, so an unset value reads as TAPI. A value meaning none has to be set to
        /// NONE explicitly.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 4,
    }
    
}
