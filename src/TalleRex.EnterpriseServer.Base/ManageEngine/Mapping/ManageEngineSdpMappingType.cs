namespace TalleRex.EnterpriseServer.Base.ManageEngine.Mapping;

/// <summary>
/// Which way a mapping applies.
/// </summary>
public enum ManageEngineSdpMappingType
{
    ManageEngineSdpToConnectWise = 1,
    ConnectWiseToManageEngineSdp,
    BiDirectional,
    // A device matched by its serial number in the inventory; the ManageEngine value holds the serial number.
    MatchingSerialNumberByInventory
}
