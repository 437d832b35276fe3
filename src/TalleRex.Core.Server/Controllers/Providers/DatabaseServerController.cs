using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Database;
using System.Data;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Database Server controller.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class DatabaseServerController : ApiControllerBase
    {
        /// <summary>
        /// Holds the resolved provider; it stays null until an action first reads Provider.
        /// </summary>
        private IDatabaseServer _provider;
        /// <summary>
        /// No provider is resolved here, so constructing the controller does no provider lookup.
        /// Resolution waits until an action needs it.
        /// </summary>
        public DatabaseServerController(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        private IDatabaseServer Provider
        {
            get
            {
                // Resolves at most once per controller instance and reuses the result for later
                // calls in the same instance. If GetProvider returns null, nothing is cached, so
                // the next read tries again.
                return _provider ?? (_provider = GetProvider<IDatabaseServer>());
            }
        }

        /// <summary>
        /// Checks the connectivity.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="username">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>True if connected.</returns>
        [HttpPost]
        public bool CheckConnectivity(string databaseName, string username, string password)
        {
            // The provider's answer is returned unchanged; this action adds no validation or error
            // handling of its own.
            return Provider.CheckConnectivity(databaseName, username, password);
        }

        /// <summary>
        /// Executes the SQL query.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="commandText">SQL Query text.</param>
        /// <returns>Dataset containing query result.</returns>
        [HttpPost]
        public DataSet ExecuteSqlQuery(string databaseName, string commandText)
        {
            // Unlike ExecuteSqlQuerySafe, no credentials are passed, so the provider decides which
            // account runs the command text.
            return Provider.ExecuteSqlQuery(databaseName, commandText);
        }

        /// <summary>
        /// Executes SQL non-query (as administrator).
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="commandText">SQL Query text.</param>
        [HttpPost]
        public void ExecuteSqlNonQuery(string databaseName, string commandText)
        {
            // This is the non-query counterpart of ExecuteSqlQuery. No result is returned, so any
            // failure reaches the caller only as an exception from the provider.
            Provider.ExecuteSqlNonQuery(databaseName, commandText);
        }

        /// <summary>
        /// Executes the SQL query.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="commandText">The command text.</param>
        /// <returns>Dataset containing query result.</returns>
        [HttpPost]
        public DataSet ExecuteSqlQuerySafe(string databaseName, string username, string password, string commandText)
        {
            // The caller's username and password go to the provider together with the command
            // text. This is what separates it from ExecuteSqlQuery.
            return Provider.ExecuteSqlQuerySafe(databaseName, username, password, commandText);
        }

        /// <summary>
        /// Executes SQL non-query (as customer).
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="commandText">SQL Query text.</param>
        [HttpPost]
        public void ExecuteSqlNonQuerySafe(string databaseName, string username, string password, string commandText)
        {
            // Same credential rule as ExecuteSqlQuerySafe, but with no result set.
            Provider.ExecuteSqlNonQuerySafe(databaseName, username, password, commandText);
        }

        /// <summary>
        /// Determines whether the specified database exists.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <returns>True if database with specified Name exists.</returns>
        [HttpPost]
        public bool DatabaseExists(string databaseName)
        {
            // Null or empty names are forwarded as received; how they are treated is up to the
            // provider.
            return Provider.DatabaseExists(databaseName);
        }

        /// <summary>
        /// Gets the databases list.
        /// </summary>
        /// <returns>Databases, Empty list if there are no databases.</returns>
        [HttpPost]
        public string[] GetDatabases()
        {
            // The documented empty-list result comes from the provider; this action does not
            // replace a null with an empty array.
            return Provider.GetDatabases();
        }

        /// <summary>
        /// Gets information about SQL database.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <returns>Database info.</returns>
        [HttpPost]
        public SqlDatabase GetDatabase(string databaseName)
        {
            return Provider.GetDatabase(databaseName);
        }

        /// <summary>
        /// Creates specified database.
        /// </summary>
        /// <param name="database">User database.</param>
        [HttpPost]
        public void CreateDatabase(SqlDatabase database)
        {
            Provider.CreateDatabase(database);
        }

        /// <summary>
        /// Updates Database.
        /// </summary>
        /// <param name="database">Database info.</param>
        [HttpPost]
        public void UpdateDatabase(SqlDatabase database)
        {
            Provider.UpdateDatabase(database);
        }

        /// <summary>
        /// Deletes Database and all its users without database users delete.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        [HttpPost]
        public void DeleteDatabase(string databaseName)
        {
            // Deletion goes straight to the provider with no existence check first.
            Provider.DeleteDatabase(databaseName);
        }

        /// <summary>
        /// Truncates database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        [HttpPost]
        public void TruncateDatabase(string databaseName)
        {
            // Calls through the same cached provider as the other actions; the this qualifier
            // changes nothing.
            this.Provider.TruncateDatabase(databaseName);
        }

        /// <summary>
        /// Retrieves a chunk of tmp file data
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="offset">Start byte position</param>
        /// <param name="length">Number of bytes to read</param>
        [HttpPost]
        public byte[] GetTempFileBinaryChunk(string path, long offset, int length)
        {
            // The offset is a long so files over 2 GB can be addressed, while each chunk is capped
            // by an int length. For example, reading 1048576 bytes at offsets 0, 1048576, 2097152
            // walks a file in 1 MB steps.
            return Provider.GetTempFileBinaryChunk(path, offset, length);
        }

        /// <summary>
        /// Appends a chunk of data to a file
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="path">File path</param>
        /// <param name="chunk">Binary data chunk</param>
        [HttpPost]
        public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
        {
            // Whatever string the provider returns for the appended chunk is passed back to the
            // caller unchanged.
            return Provider.AppendTempFileBinaryChunk(fileName, path, chunk);
        }

        /// <summary>
        /// Backups the database to backup folder. <em>Component: SQL Server Mgmt Studio</em>
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="backupName">Name of the database backup.</param>
        /// <param name="zipBackup">Whether to make zip backup or not</param>
        /// <param name="isBacpac">archive file type</param>
        [HttpPost]
        public string BackupDatabase(string databaseName, string backupName, bool zipBackup, bool isBacpac)
        {
            // Returns the provider's string result as is. The zip and bacpac flags are forwarded
            // without being checked against each other.
            return Provider.BackupDatabase(databaseName, backupName, zipBackup, isBacpac);
        }

        /// <summary>
        /// Restore the database from the specified backup.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="fileNames">Path to temporary or absolute path to file.</param>
        [HttpPost]
        public void RestoreDatabase(string databaseName, string[] fileNames)
        {
            // The file names array is forwarded as received; a null or empty array is not rejected
            // here.
            Provider.RestoreDatabase(databaseName, fileNames);
        }

        /// <summary>
        /// Determines whether the specified userName is exists.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>
        /// 	<c>true</c> if the specified userName is exists; otherwise, <c>false</c>.
        /// </returns>
        [HttpPost]
        public bool UserExists(string userName)
        {
            return Provider.UserExists(userName);
        }

        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <returns>Array of users.</returns>
        [HttpPost]
        public string[] GetUsers()
        {
            return Provider.GetUsers();
        }

        /// <summary>
        /// Gets the specified user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="databases">The databases.</param>
        /// <returns>Instance of SqlUser</returns>
        [HttpPost]
        public SqlUser GetUser(string username, string[] databases)
        {
            // The databases array is forwarded as received, so the provider sees exactly the set
            // the caller sent.
            return Provider.GetUser(username, databases);
        }

        /// <summary>
        /// Creates the user.
        /// </summary>
        /// <param name="user">The user to create.</param>
        /// <param name="password">The plain password.</param>
        [HttpPost]
        public void CreateUser(SqlUser user, string password)
        {
            // The password travels separately from the SqlUser object and is forwarded in plain
            // form.
            Provider.CreateUser(user, password);
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="user">The user to update.</param>
        /// <param name="databases">The databases.</param>
        [HttpPost]
        public void UpdateUser(SqlUser user, string[] databases)
        {
            // The user object and the databases array are passed together, so the provider
            // receives both in a single call.
            Provider.UpdateUser(user, databases);
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="databases">The databases.</param>
        [HttpPost]
        public void DeleteUser(string username, string[] databases)
        {
            // The databases array goes with the username, so the provider receives the database
            // list together with the user to remove.
            Provider.DeleteUser(username, databases);
        }

        /// <summary>
        /// Changes the user's password.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The plain password.</param>
        [HttpPost]
        public void ChangeUserPassword(string username, string password)
        {
            // The new password is forwarded as received, with no length or format check in this
            // action.
            Provider.ChangeUserPassword(username, password);
        }

        /// <summary>
        /// Updates the user hosts.
        /// </summary>
        /// <param name="user">The user.</param>
        [HttpPost]
        public void UpdateUserHosts(SqlUser user)
        {
            // Only the SqlUser object is sent; which of its fields the provider uses for hosts is
            // decided there.
            this.Provider.UpdateUserHosts(user);
        }

        /// <summary>
        /// Gets the user hosts.
        /// </summary>
        /// <param name="username">Name of the user.</param>
        /// <returns></returns>
        [HttpPost]
        public string[] GetUserHosts(string username)
        {
            return this.Provider.GetUserHosts(username);
        }

        /// <summary>
        /// Gets user databases array.
        /// </summary>
        /// <param name="user">User</param>
        /// <param name="databasesArray">Databases array</param>
        /// <returns>User databases array</returns>
        [HttpPost]
        public string[] GetUserDatabases(SqlUser user, string[] databasesArray)
        {
            // The candidate databases array is forwarded along with the user; the returned array
            // comes straight from the provider.
            return this.Provider.GetUserDatabases(user, databasesArray);
        }

        /// <summary>
        /// Removes the application pool user.
        /// </summary>
        /// <param name="appPoolUser">The application pool user.</param>
        [HttpPost]
        public void RemoveApplicationPoolUserLogin(string appPoolUser)
        {
            this.Provider.RemoveApplicationPoolUserLogin(appPoolUser);
        }

        /// <summary>
        /// Removes the application pool users from database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="appPoolUsers">The application pool users.</param>
        [HttpPost]
        public void RemoveApplicationPoolUsersFromDatabase(string databaseName, string[] appPoolUsers)
        {
            // The provider takes a List, so the array is copied into one. The null-conditional
            // call turns a missing array into null instead of throwing here, and an empty array
            // becomes an empty list.
            this.Provider.RemoveApplicationPoolUsersFromDatabase(databaseName, appPoolUsers?.ToList());
        }

        /// <summary>
        /// Gets the php my admin login token.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>System.String.</returns>
        [HttpPost]
        public string GetPhpMyAdminLoginToken(SqlUser user)
        {
            // The token string comes from the provider and is returned without change.
            return Provider.GetPhpMyAdminLoginToken(user);
        }

        /// <summary>
        /// Suspends a database by renaming it and storing its original name in the MD description field.
        /// </summary>
        [HttpPost]
        public string SuspendDatabase(string databaseName)
        {
            // The returned string is the value ResumeDatabase takes as providerStateData. Callers
            // should keep it between the suspend and resume calls.
            return Provider.SuspendDatabase(databaseName);
        }

        /// <summary>
        /// Resumes a previously suspended database by restoring its original name from the MD description field.
        /// </summary>
        [HttpPost]
        public void ResumeDatabase(string databaseName, string providerStateData)
        {
            // The providerStateData string should be the one SuspendDatabase returned for this
            // database; this action does not check that it matches.
            Provider.ResumeDatabase(databaseName, providerStateData);
        }

        /// <summary>
        /// Gets the current state of a database.
        /// </summary>
        [HttpPost]
        public DatabaseState GetDatabaseState(string databaseName)
        {
            // The single-database form; use GetDatabaseStates to fetch many states in one round
            // trip.
            return Provider.GetDatabaseState(databaseName);
        }

        /// <summary>
        /// Gets the current state of multiple databases for sync.
        /// </summary>
        [HttpPost]
        public DatabaseStateEntry[] GetDatabaseStates(string[] databaseNames)
        {
            // The names array is forwarded as received, and the result array comes from the
            // provider unchanged.
            return Provider.GetDatabaseStates(databaseNames);
        }
    }
}
