namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

/// <summary>Whether the server's accounts are kept in Active Directory (ServerInfoEntryUi.AdEnabled).</summary>
public enum ActiveDirectoryAccountMode
{
    On,
    Off,
}
