using System.Collections.Generic;

namespace TalleRex.Providers.Base.Web
{
    /// <summary>
    /// One WebDAV access rule of a cloud folder: the accounts (Users) and security groups (Roles)
    /// it names, and whether they may write or only read.
    /// </summary>
    public class WebDavFolderRule
    {
        public List<string> Users { get; set; } = new List<string>();

        public List<string> Roles { get; set; } = new List<string>();

        public bool Write { get; set; }
    }
}
