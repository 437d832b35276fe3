/*
 * Declares three enums whose members each pair a fixed integer with the exact text in their
 * EnumMember attribute. A serializer that honors that attribute, such as Newtonsoft.Json's
 * StringEnumConverter or DataContractSerializer, reads and writes that text, while code compares
 * the integers. In every member here the text equals the member name. The alias on this line makes
 * System in this file mean the global System namespace.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {

    /// <summary>
    /// Ten languages numbered 0 to 9 in declaration order with no gaps, so a range check of 0
    /// through 9 covers every named member.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PortalConfigurationLanguage
    {
        
        /// <summary>
        /// English is 0, so an unset field or default(PortalConfigurationLanguage) reads as English
        /// rather than as no language.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"English")]
        English = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Spanish")]
        Spanish = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"French")]
        French = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"British")]
        British = 3,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Australian")]
        Australian = 4,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"BrazilianPortuguese")]
        BrazilianPortuguese = 5,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"CanadianFrench")]
        CanadianFrench = 6,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"German")]
        German = 7,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"NewZealand")]
        NewZealand = 8,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Dutch")]
        Dutch = 9,
    }

    /// <summary>
    /// The numbers rise with the day count in the names, from Closed30Days 1 through Closed120Days
    /// 4, then AllClosed 5, so for example Closed90Days (3) compares greater than Closed60Days (2).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PortalConfigurationProjectSetupOnlyDisplay
    {
        
        /// <summary>
        /// DoNotDisplay is 0 and is therefore the default value of this type.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DoNotDisplay")]
        DoNotDisplay = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed30Days")]
        Closed30Days = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed60Days")]
        Closed60Days = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed90Days")]
        Closed90Days = 3,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed120Days")]
        Closed120Days = 4,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"AllClosed")]
        AllClosed = 5,
    }

    /// <summary>
    /// This has the same names, numbers and text as PortalConfigurationProjectSetupOnlyDisplay but
    /// is a separate type, so moving a value across needs a cast through int. The cast keeps the
    /// member because every number matches: Closed60Days (2) becomes Closed60Days.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PortalConfigurationServiceSetupDisplayClosedTicketsOption
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"DoNotDisplay")]
        DoNotDisplay = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed30Days")]
        Closed30Days = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed60Days")]
        Closed60Days = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed90Days")]
        Closed90Days = 3,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Closed120Days")]
        Closed120Days = 4,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"AllClosed")]
        AllClosed = 5,
    }

}
