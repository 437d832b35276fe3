namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum GLAccountGlType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AP")]
        AP = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"AR")]
        AR = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"EE")]
        EE = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"EI")]
        EI = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"EO")]
        EO = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"IA")]
        IA = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"IT")]
        IT = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"P")]
        P = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"PF")]
        PF = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"R")]
        R = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"RA")]
        RA = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"RD")]
        RD = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"RE")]
        RE = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"RP")]
        RP = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"ST")]
        ST = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"SD")]
        SD = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"ET")]
        ET = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"FT")]
        FT = 17,
        [System.Runtime.Serialization.EnumMember(Value = @"PT")]
        PT = 18,
        [System.Runtime.Serialization.EnumMember(Value = @"WP")]
        WP = 19,
        [System.Runtime.Serialization.EnumMember(Value = @"WR")]
        WR = 20,
    }
}
