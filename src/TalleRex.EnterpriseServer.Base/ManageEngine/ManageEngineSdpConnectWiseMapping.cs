using TalleRex.EnterpriseServer.Base.ManageEngine.Mapping;

namespace TalleRex.EnterpriseServer.Base.ManageEngine;

/// <summary>
/// Maps a ManageEngine ServiceDesk Plus value to a ConnectWise value.
/// </summary>
public class ManageEngineSdpConnectWiseMapping
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public ManageEngineSdpMappingType? MappingType { get; set; }
    public ManageEngineSdpMappingFieldType? FieldType { get; set; }
    public string ManageEngineValue { get; set; }
    public string CwValue { get; set; }
    public string FromValue { get; set; }
    public string ToValue { get; set; }
    public string HintMsg { get; set; }
    public bool IsNew { get; set; }
    public string WebPortalBaseUrl { get; set; }
}
