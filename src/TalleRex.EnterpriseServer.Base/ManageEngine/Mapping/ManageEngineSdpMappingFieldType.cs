namespace TalleRex.EnterpriseServer.Base.ManageEngine.Mapping;

/// <summary>
/// The ticket field a mapping is for.
/// </summary>
public enum ManageEngineSdpMappingFieldType
{
    Severity = 1,
    Priority,
    Status,
}
