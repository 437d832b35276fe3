namespace TalleRex.Core.WebPortal.Client.Services;

/// <summary>
/// Which policy PasswordGenerator reads before generating a password: the customer's, an
/// organization's users', a database's users', a VPS's or an FTP account's.
/// </summary>
public enum PasswordPolicyType
{
    Customer,
    OrganizationUser,
    MsSqlUser,
    MySqlUser,
    Vps,
    Ftp,
    Default,
    /// <summary>Temporary and authentication passwords have no stored policy: the generator uses its defaults.</summary>
    Temporary,
    Authentication,
    /// <summary>A peer account's password (create-peer page): no stored policy either.</summary>
    Peer
}
