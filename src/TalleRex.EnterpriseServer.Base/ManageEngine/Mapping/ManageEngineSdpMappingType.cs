namespace TalleRex.EnterpriseServer.Base.ManageEngine.Mapping;

/// <summary>
/// Which way a mapping applies.
/// </summary>
public enum ManageEngineSdpMappingType
{
    ManageEngineSdpToConnectWise = 1,
    ConnectWiseToManageEngineSdp,
    BiDirectional,
}
