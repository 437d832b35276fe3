/*
 * Describes a SQL database: its id, package and user ids, name, user and application pool user
 * lists, optional resource group, internal and external server names, and data and log names with
 * integer sizes.
 */
using System.Security.Cryptography;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Dto.Database
{
    public class SqlDatabaseUi
    {
        public int Id { get; set; }
        public int PackageId { get; set; }
        public int UserId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Users and ApplicationPoolUsers have no initializer, so both stay null until set.
        /// </summary>
        public string[] Users { get; set; }
        public string[] ApplicationPoolUsers { get; set; }
        public ResourceGroupsUi? ResourceGroup { get; set; }
        public string InternalServerName { get; set; }
        public string ExternalServerName { get; set; }
        public int DataSize { get; set; }
        public string DataName { get; set; }
        public int LogSize { get; set; }
        public string LogName { get; set; }
    }
}
