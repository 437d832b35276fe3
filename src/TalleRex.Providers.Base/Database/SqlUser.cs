using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Database
{
    /// <summary>A login of a hosting package on a database server and the databases it is a user of.</summary>
    public class SqlUser : ServiceProviderItem
    {
        public int UserId { get; set; }
        public string Password { get; set; }
        /// <summary>True when the stored password is kept and Password carries no new value.</summary>
        public bool UseExistingPassword { get; set; }
        public string DefaultDatabase { get; set; }
        public string[] Databases { get; set; }
        /// <summary>The hosts the login may connect from (MySQL).</summary>
        public string[] Hosts { get; set; }
    }
}
