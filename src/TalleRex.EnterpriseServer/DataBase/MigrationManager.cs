using System;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.DataBase
{
    /// <summary>
    /// The scoped <see cref="IMigrationManager"/> that <c>AddEsClient</c> registers.
    /// </summary>
    public partial class MigrationManager : IMigrationManager
    {
        /// <summary>
        /// The administrator that the first-install wizard renames and gives its first password
        /// (FirstSetupController's USER_ADMIN_ID).
        /// </summary>
        public const int AdministratorUserId = 1;

        /// <summary>
        /// The administrator's own space, the root of the spaces: the licence's quotas (PackageController's
        /// LicensePackageId), the global Exchange policies' organization (GetExchangeOrganizations(1, false)).
        /// </summary>
        public const int AdministratorPackageId = 1;

        private readonly EnterpriseServerContext _db;

        public MigrationManager(EnterpriseServerContext db)
        {
            _db = db;
        }

        /// <summary>
        /// A new database holds the administrator alone, with no password (the state that makes the sign-in
        /// page lead to the first-install wizard), and its space.
        /// </summary>
        public bool EnsureDatabase()
        {
            // Two starts in one process (the portal and a test host) don't create the same schema at once.
            lock (typeof(MigrationManager))
                return CreateDatabase();
        }

        private bool CreateDatabase()
        {
            if (!_db.Database.EnsureCreated())
                return false;

            _db.Users.Add(new UsersEntity
            {
                UserID = AdministratorUserId,
                Username = "serveradmin",
                RoleID = (int)UserRole.Administrator,
                StatusID = (int)UserStatus.Active,
                LoginStatusID = (int)UserLoginStatus.Enabled,
                FirstName = "Server",
                LastName = "Administrator",
                Email = "",
                Created = DateTime.UtcNow,
                Changed = DateTime.UtcNow,
            });
            _db.Packages.Add(new PackagesEntity
            {
                PackageID = AdministratorPackageId,
                UserID = AdministratorUserId,
                PackageName = "System",
                StatusID = (int)PackageStatus.Active,
                PurchaseDate = DateTime.UtcNow,
                StatusIDchangeDate = DateTime.UtcNow,
                DefaultTopPackage = true,
            });
            SeedRegionalData();
            SeedProviders();
            SeedQuotas();
            _db.SaveChanges();
            return true;
        }
    }
}
