/*
 * Declares color and level enums with the same members, numbers and text as PriorityInfoColor and
 * PriorityInfoLevel, but as separate types. Each member serializes as the text in its EnumMember
 * attribute, which equals its name.
 */
using System = global::System;

namespace ConnectWiseProxy.GeneratedProxy {

    /// <summary>
    /// Every number matches PriorityInfoColor, so a cast through int keeps the member:
    /// (PriorityColor)(int)PriorityInfoColor.Custom is 12, which is Custom. Black (0) is the
    /// default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PriorityColor
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Black")]
        Black = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Blue")]
        Blue = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Cyan")]
        Cyan = 2,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Gray")]
        Gray = 3,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Green")]
        Green = 4,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Lime")]
        Lime = 5,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Orange")]
        Orange = 6,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Pink")]
        Pink = 7,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Purple")]
        Purple = 8,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Red")]
        Red = 9,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"White")]
        White = 10,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Yellow")]
        Yellow = 11,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Custom")]
        Custom = 12,
    }

    /// <summary>
    /// Critical is 0 and Low is 3, so an ascending sort by value puts the most severe first, and
    /// default(PriorityLevel) is Critical.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum PriorityLevel
    {
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 0,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 1,
        
        [global::System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 2,
        
        /// <summary>
        /// Low is the highest number here, 3, and matches PriorityInfoLevel.Low, so a cast through
        /// int between the two level types keeps it.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 3,
    }

}
