namespace ConnectWiseProxy.GeneratedProxy;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
public enum ExpenseEntryStatus
{
    [System.Runtime.Serialization.EnumMember(Value = @"Open")]
    Open = 0,

    [System.Runtime.Serialization.EnumMember(Value = @"Rejected")]
    Rejected = 1,

    [System.Runtime.Serialization.EnumMember(Value = @"PendingApproval")]
    PendingApproval = 2,

    [System.Runtime.Serialization.EnumMember(Value = @"ErrorsCorrected")]
    ErrorsCorrected = 3,

    [System.Runtime.Serialization.EnumMember(Value = @"PendingProjectApproval")]
    PendingProjectApproval = 4,

    [System.Runtime.Serialization.EnumMember(Value = @"ApprovedByTierOne")]
    ApprovedByTierOne = 5,

    [System.Runtime.Serialization.EnumMember(Value = @"RejectBySecondTier")]
    RejectBySecondTier = 6,

    [System.Runtime.Serialization.EnumMember(Value = @"ApprovedByTierTwo")]
    ApprovedByTierTwo = 7,

    [System.Runtime.Serialization.EnumMember(Value = @"ReadyToBill")]
    ReadyToBill = 8,

    [System.Runtime.Serialization.EnumMember(Value = @"Billed")]
    Billed = 9,

    [System.Runtime.Serialization.EnumMember(Value = @"WrittenOff")]
    WrittenOff = 10,

    [System.Runtime.Serialization.EnumMember(Value = @"BilledAgreement")]
    BilledAgreement = 11,
}
