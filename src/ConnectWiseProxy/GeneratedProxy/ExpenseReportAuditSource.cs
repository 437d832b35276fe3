namespace ConnectWiseProxy.GeneratedProxy;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
public enum ExpenseReportAuditSource
{
    [System.Runtime.Serialization.EnumMember(Value = @"None")]
    None = 0,

    [System.Runtime.Serialization.EnumMember(Value = @"Member")]
    Member = 1,

    [System.Runtime.Serialization.EnumMember(Value = @"API")]
    API = 2,

    [System.Runtime.Serialization.EnumMember(Value = @"Workflow")]
    Workflow = 3,

    [System.Runtime.Serialization.EnumMember(Value = @"Portal")]
    Portal = 4,

    [System.Runtime.Serialization.EnumMember(Value = @"Mobile")]
    Mobile = 5,

    [System.Runtime.Serialization.EnumMember(Value = @"Network")]
    Network = 6,

    [System.Runtime.Serialization.EnumMember(Value = @"EmailConnector")]
    EmailConnector = 7,

    [System.Runtime.Serialization.EnumMember(Value = @"MassMaintenance")]
    MassMaintenance = 8,

    [System.Runtime.Serialization.EnumMember(Value = @"Application")]
    Application = 9,

    [System.Runtime.Serialization.EnumMember(Value = @"SystemAPI")]
    SystemAPI = 10,

    [System.Runtime.Serialization.EnumMember(Value = @"Conversion")]
    Conversion = 11,
}
