/*
 * This has the same letters, numbers and text as MyAccountLicenseClass and MyMemberLicenseClass
 * but is a separate type. A cast through int keeps the letter because A 0, C 1, F 2 and X 3 match.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {
    
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum MyMemberInfoLicenseClass
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"A")]
        A = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"C")]
        C = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"F")]
        F = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"X")]
        X = 3,
    }
    
}
