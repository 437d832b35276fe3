/*
 * Describes a SQL user for editing: ids, name, a password and its confirmation, both marked as
 * write-only secrets, an optional resource group, a default database, database and host lists, and
 * a flag that defaults to true.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Dto.Database
{
    public class SqlUserUi
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public int PackageId { get; set; }
        public string Name { get; set; }
        [WriteOnlySecret]
        public string Password { get; set; }
        [WriteOnlySecret]
        public string ConfirmPassword { get; set; }
        public ResourceGroupsUi? ResourceGroup { get; set; }
        public string DefaultDatabase { get; set; }
        public string[] Databases { get; set; }
        public string[] Hosts { get; set; }
        public bool UseExistingPassword { get; set; } = true;
    }
}
