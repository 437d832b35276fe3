namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// The pool an IP address belongs to, which decides what it can be allotted to.
/// </summary>
public enum IPAddressPool
{
    EnterpriseServer,
    HostedEnterpriseServer,
    HostedEnterpriseStorage,
    VPS2012,
    VpsLin64,
    VPSNetworkPool
}
