namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: unmanaged devices filter.
/// </summary>
public enum UnmanagedDevicesFilter
{
    All,
    NoContact45,
    NoContact90,
    NoContact180,
    NoContact365,
}
