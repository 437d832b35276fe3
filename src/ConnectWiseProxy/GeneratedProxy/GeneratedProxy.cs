
namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>
    /// Billing method applied to this service when entering time against the company service agreement. * Possible values include: * ActualRates * FixedFee * NotToExceed * OverrideRate
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum CompanyServiceTemplateBillingMethod
    {

        [System.Runtime.Serialization.EnumMember(Value = "ActualRates")]
        ActualRates = 0,

        [System.Runtime.Serialization.EnumMember(Value = "FixedFee")]
        FixedFee = 1,

        [System.Runtime.Serialization.EnumMember(Value = "NotToExceed")]
        NotToExceed = 2,

        [System.Runtime.Serialization.EnumMember(Value = "OverrideRate")]
        OverrideRate = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ConfigurationQuestionFieldType
    {

        [System.Runtime.Serialization.EnumMember(Value = "TextArea")]
        TextArea = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Currency")]
        Currency = 1,

        [System.Runtime.Serialization.EnumMember(Value = "Date")]
        Date = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Hyperlink")]
        Hyperlink = 3,

        [System.Runtime.Serialization.EnumMember(Value = "IPAddress")]
        IPAddress = 4,

        [System.Runtime.Serialization.EnumMember(Value = "Checkbox")]
        Checkbox = 5,

        [System.Runtime.Serialization.EnumMember(Value = "Number")]
        Number = 6,

        [System.Runtime.Serialization.EnumMember(Value = "Percent")]
        Percent = 7,

        [System.Runtime.Serialization.EnumMember(Value = "Text")]
        Text = 8,

        [System.Runtime.Serialization.EnumMember(Value = "Password")]
        Password = 9,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ConfigurationTypeQuestionEntryType
    {

        [System.Runtime.Serialization.EnumMember(Value = "Date")]
        Date = 0,

        [System.Runtime.Serialization.EnumMember(Value = "EntryField")]
        EntryField = 1,

        [System.Runtime.Serialization.EnumMember(Value = "List")]
        List = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Option")]
        Option = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ConfigurationTypeQuestionFieldType
    {

        [System.Runtime.Serialization.EnumMember(Value = "TextArea")]
        TextArea = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Currency")]
        Currency = 1,

        [System.Runtime.Serialization.EnumMember(Value = "Date")]
        Date = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Hyperlink")]
        Hyperlink = 3,

        [System.Runtime.Serialization.EnumMember(Value = "IPAddress")]
        IPAddress = 4,

        [System.Runtime.Serialization.EnumMember(Value = "Checkbox")]
        Checkbox = 5,

        [System.Runtime.Serialization.EnumMember(Value = "Number")]
        Number = 6,

        [System.Runtime.Serialization.EnumMember(Value = "Percent")]
        Percent = 7,

        [System.Runtime.Serialization.EnumMember(Value = "Text")]
        Text = 8,

        [System.Runtime.Serialization.EnumMember(Value = "Password")]
        Password = 9,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ConfigurationTypeQuestionInfoEntryType
    {

        [System.Runtime.Serialization.EnumMember(Value = "Date")]
        Date = 0,

        [System.Runtime.Serialization.EnumMember(Value = "EntryField")]
        EntryField = 1,

        [System.Runtime.Serialization.EnumMember(Value = "List")]
        List = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Option")]
        Option = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ConfigurationTypeQuestionInfoFieldType
    {

        [System.Runtime.Serialization.EnumMember(Value = "TextArea")]
        TextArea = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Currency")]
        Currency = 1,

        [System.Runtime.Serialization.EnumMember(Value = "Date")]
        Date = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Hyperlink")]
        Hyperlink = 3,

        [System.Runtime.Serialization.EnumMember(Value = "IPAddress")]
        IPAddress = 4,

        [System.Runtime.Serialization.EnumMember(Value = "Checkbox")]
        Checkbox = 5,

        [System.Runtime.Serialization.EnumMember(Value = "Number")]
        Number = 6,

        [System.Runtime.Serialization.EnumMember(Value = "Percent")]
        Percent = 7,

        [System.Runtime.Serialization.EnumMember(Value = "Text")]
        Text = 8,

        [System.Runtime.Serialization.EnumMember(Value = "Password")]
        Password = 9,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum ContactPresence
    {

        [System.Runtime.Serialization.EnumMember(Value = "NoAgent")]
        NoAgent = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Online")]
        Online = 1,

        [System.Runtime.Serialization.EnumMember(Value = "DoNotDisturb")]
        DoNotDisturb = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Away")]
        Away = 3,

        [System.Runtime.Serialization.EnumMember(Value = "Offline")]
        Offline = 4,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum CorporateStructureLevelCount
    {

        [System.Runtime.Serialization.EnumMember(Value = "Level1")]
        Level1 = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Level2")]
        Level2 = 1,

        [System.Runtime.Serialization.EnumMember(Value = "Level3")]
        Level3 = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Level4")]
        Level4 = 3,

        [System.Runtime.Serialization.EnumMember(Value = "Level5")]
        Level5 = 4,

    }

}
