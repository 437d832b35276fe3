namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

public enum ManageEngineSdpMappingType
{
	/// <summary>
	/// Starts at 1; BiDirectional is its own value 3, not a combination.
	/// </summary>
	ManageEngineSdpToConnectWise = 1,
    ConnectWiseToManageEngineSdp,
    BiDirectional,
    // The type the ConnectWise mapping page gives a new mapping. 4 is the Enterprise Server's
    // MatchingSerialNumberByInventory, so this takes the next number; the server keeps it as a
    // ManageEngine-to-ConnectWise mapping.
    Company = 5,
}
