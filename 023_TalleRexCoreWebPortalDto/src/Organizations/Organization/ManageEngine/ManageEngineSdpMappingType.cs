namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

public enum ManageEngineSdpMappingType
{
	/// <summary>
	/// Starts at 1; BiDirectional is its own value 3, not a combination.
	/// </summary>
	ManageEngineSdpToConnectWise = 1,
    ConnectWiseToManageEngineSdp,
    BiDirectional
}
