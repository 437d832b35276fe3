namespace TalleRex.EnterpriseServer.Base.ManageEngine;

/// <summary>
/// The ticket field a mapping is for.
/// </summary>
public enum ManageEngineSdpMappingFieldType
{
    Severity = 1,
    Priority,
    Status,
}
