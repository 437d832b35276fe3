using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.FTP;

/// <summary>
/// An FTP user account of a hosting package: its home folder, rights and state.
/// </summary>
public class FtpAccount : ServiceProviderItem
{
    public string Folder { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// True when the stored password is kept and Password carries no new value.
    /// </summary>
    public bool UseExistingPassword { get; set; }
    public bool CanRead { get; set; }
    public bool CanWrite { get; set; }
    public bool Enabled { get; set; }
    public bool Locked { get; set; }
}
