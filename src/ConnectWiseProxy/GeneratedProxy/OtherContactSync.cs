/*
 * Declares four members of two and three letters, numbered FL 0, LF 1, CFL 2 and CLF 3. Each is
 * written as its own letters, and FL is the default value.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {
    
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum OtherContactSync
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"FL")]
        FL = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"LF")]
        LF = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"CFL")]
        CFL = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"CLF")]
        CLF = 3,
    }
    
}
