using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Database
{
    /// <summary>A database of a hosting package on a database server, with its files and users.</summary>
    public class SqlDatabase : ServiceProviderItem
    {
        public int UserId { get; set; }
        public string[] Users { get; set; }
        public string[] ApplicationPoolUsers { get; set; }
        public string InternalServerName { get; set; }
        public string ExternalServerName { get; set; }
        public int DataSize { get; set; }
        public string DataName { get; set; }
        public int LogSize { get; set; }
        public string LogName { get; set; }
    }
}
