 /*
  * Forwards database-server operations to a remote service, one POST request per method call. The
  * operations cover connectivity checks, SQL execution, database and user management,
  * temporary-file chunk transfer, backup and restore, and suspension. Every operation comes as a
  * blocking method and an awaitable twin that post the same payload to the same route. Both check
  * `IsSuccess` on the response and then either return its `Data` or throw the exception from
  * `GetException()`. No method depends on another having run first. The class declares no fields,
  * so nothing is shared between calls here beyond what the `ServiceProxy` base holds.
  */
 using System;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Database;
using System.Data;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Each public method wraps exactly one request, and the route string is repeated in both
    /// members of a sync/async pair. When a route or payload changes, edit both members together,
    /// or the two paths will call different endpoints.
    /// </summary>
    public class DatabaseServerProxy : ServiceProxy
    {

        // --- Connectivity ---

        public bool CheckConnectivity(string databaseName, string username, string password)
        {
            // The blocking form runs the awaitable request through `AsyncHelpers.RunSync` and uses
            // the response it hands back. The anonymous object takes its property names from the
            // parameter names, so renaming `databaseName`, `username` or `password` also renames
            // the fields sent.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DatabaseServer/CheckConnectivity"), new { databaseName, username, password }));
            // A failed response never yields a value. The method throws whatever `GetException()`
            // returns, so callers see failures only as exceptions.
            if (!response.IsSuccess) throw response.GetException();

            // A `false` here comes from a successful response, so it is a real answer and not a
            // failure. Failures take the throw path above.
            return response.Data;
        }
        
        /// <summary>
        /// This is the same route and payload as the blocking version. An unsuccessful response
        /// surfaces as an exception when the returned task is awaited, not when the method is first
        /// called.
        /// </summary>
        public async Task<bool> CheckConnectivityAsync(string databaseName, string username, string password)
        {
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DatabaseServer/CheckConnectivity"), new { databaseName, username, password });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        // --- SQL Execution ---

        public DataSet ExecuteSqlQuery(string databaseName, string commandText)
        {
            // `commandText` is posted as given; this method neither parses nor changes it.
            // `databaseName` travels beside it in the same object. The `DataSet` returned is
            // whatever the response's `Data` holds after a successful call.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DataSet, object>(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlQuery"), new { databaseName, commandText }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        /// <summary>
        /// This is the awaitable twin of the query call, with an identical payload and route. Its
        /// result is the same `DataSet` taken from `Data`.
        /// </summary>
        public async Task<DataSet> ExecuteSqlQueryAsync(string databaseName, string commandText)
        {
            var response = await SendPostRequestAsync<DataSet, object>(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlQuery"), new { databaseName, commandText });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Statements that return no rows use the non-generic `SendPostRequestAsync` overload. Only
        /// `IsSuccess` is read from its response, and nothing is returned to the caller.
        /// </summary>
        public void ExecuteSqlNonQuery(string databaseName, string commandText)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlNonQuery"), new { databaseName, commandText }));
            if (!response.IsSuccess) throw response.GetException();         
        }      
        
        /// <summary>
        /// The awaitable form completes without a value once the response reports success, or
        /// throws otherwise.
        /// </summary>
        public async Task ExecuteSqlNonQueryAsync(string databaseName, string commandText)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlNonQuery"), new { databaseName, commandText });
            if (!response.IsSuccess) throw response.GetException();         
        }      

        /// <summary>
        /// This differs from `ExecuteSqlQuery` in two ways: it uses its own route, and `username`
        /// and `password` join `databaseName` and `commandText` in one four-property object. The
        /// result handling is unchanged.
        /// </summary>
        public DataSet ExecuteSqlQuerySafe(string databaseName, string username, string password, string commandText)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DataSet, object>(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlQuerySafe"), new { databaseName, username, password, commandText }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// This is the awaitable twin of the credentialed query, with the same four-property
        /// payload.
        /// </summary>
        public async Task<DataSet> ExecuteSqlQuerySafeAsync(string databaseName, string username, string password, string commandText)
        {
            var response = await SendPostRequestAsync<DataSet, object>(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlQuerySafe"), new { databaseName, username, password, commandText });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// This is the credentialed non-query form. It posts the four properties to its own route
        /// and reads only the success flag.
        /// </summary>
        public void ExecuteSqlNonQuerySafe(string databaseName, string username, string password, string commandText)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlNonQuerySafe"), new { databaseName, username, password, commandText }));
            if (!response.IsSuccess) throw response.GetException();           
        }

        public async Task ExecuteSqlNonQuerySafeAsync(string databaseName, string username, string password, string commandText)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ExecuteSqlNonQuerySafe"), new { databaseName, username, password, commandText });
            if (!response.IsSuccess) throw response.GetException();         
        }        

        // --- Database Management ---

        public bool DatabaseExists(string databaseName)
        {
            // Here the bare `databaseName` string is the request body, not an object with a
            // `databaseName` property. Wrapping it as `new { databaseName }` would change the
            // body's shape.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DatabaseServer/DatabaseExists"), databaseName));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<bool> DatabaseExistsAsync(string databaseName)
        {
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DatabaseServer/DatabaseExists"), databaseName);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public string[] GetDatabases()
        {
            // An empty anonymous object serves as the body because this route takes no arguments.
            // The returned array is passed on exactly as it arrived in `Data`.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabases"), new { }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string[]> GetDatabasesAsync()
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabases"), new { });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public SqlDatabase GetDatabase(string databaseName)
        {
            // The body is again the bare name string. The returned `SqlDatabase` is the response's
            // `Data`, handed to the caller without checks.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SqlDatabase, object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabase"), databaseName));
            if (!response.IsSuccess) throw response.GetException();
         
            return response.Data;
        }

        public async Task<SqlDatabase> GetDatabaseAsync(string databaseName)
        {
            var response = await SendPostRequestAsync<SqlDatabase, object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabase"), databaseName);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public void CreateDatabase(SqlDatabase database)
        {
            // The whole `SqlDatabase` instance is posted directly as the body. `UpdateDatabase`
            // uses the same shape on a different route.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/CreateDatabase"), database));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task CreateDatabaseAsync(SqlDatabase database)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/CreateDatabase"), database);
            if (!response.IsSuccess) throw response.GetException();
        }

        public void UpdateDatabase(SqlDatabase database)
        {
            // Updating posts the full `SqlDatabase` object, just like creation, so the whole model
            // travels with every call.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/UpdateDatabase"), database));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task UpdateDatabaseAsync(SqlDatabase database)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/UpdateDatabase"), database);
            if (!response.IsSuccess) throw response.GetException();
        }

        public void DeleteDatabase(string databaseName)
        {
            // Deleting sends only the bare name string as the body and returns nothing. Success is
            // known only from the absence of an exception.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/DeleteDatabase"), databaseName));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task DeleteDatabaseAsync(string databaseName)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/DeleteDatabase"), databaseName);
            if (!response.IsSuccess) throw response.GetException();
        }

        public void TruncateDatabase(string databaseName)
        {
            // Truncation uses the same bare-string body as deletion, on its own route.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/TruncateDatabase"), databaseName));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task TruncateDatabaseAsync(string databaseName)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/TruncateDatabase"), databaseName);
            if (!response.IsSuccess) throw response.GetException();
        }

        // --- File IO ---

        public byte[] GetTempFileBinaryChunk(string path, long offset, int length)
        {
            // `offset` is a `long` while `length` is an `int`, so a chunk's start can pass
            // `int.MaxValue` (2,147,483,647) while each chunk stays int-sized. For example,
            // reading 65,536 bytes starting at byte 3,000,000,000 means passing offset 3000000000
            // and length 65536.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("DatabaseServer/GetTempFileBinaryChunk"), new { path, offset, length }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<byte[]> GetTempFileBinaryChunkAsync(string path, long offset, int length)
        {
            // This is the awaitable chunk read, with the same three-property body. The byte array
            // from `Data` is returned as received.
            var response = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("DatabaseServer/GetTempFileBinaryChunk"), new { path, offset, length });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
        {
            // The chunk array, `fileName` and `path` go out together in one object, and the string
            // in `Data` is returned unchanged. Each call is a separate request, and this class
            // does not queue them. A caller that needs chunks appended in sequence should finish
            // one call before starting the next.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/AppendTempFileBinaryChunk"), new { fileName, path, chunk })); 
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string> AppendTempFileBinaryChunkAsync(string fileName, string path, byte[] chunk)
        {
            // In the awaitable form, awaiting each append before sending the next chunk keeps the
            // requests in the order the caller issued them.
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/AppendTempFileBinaryChunk"), new { fileName, path, chunk }); 
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public string BackupDatabase(string databaseName, string backupName, bool zipBackup, bool isBacpac)
        {
            // `zipBackup` and `isBacpac` are posted as independent booleans with the names, and
            // this method applies no rule between them. The resulting string is returned as it
            // came in `Data`.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/BackupDatabase"), new { databaseName, backupName, zipBackup, isBacpac }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string> BackupDatabaseAsync(string databaseName, string backupName, bool zipBackup, bool isBacpac)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/BackupDatabase"), new { databaseName, backupName, zipBackup, isBacpac });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public void RestoreDatabase(string databaseName, string[] fileNames)
        {
            // The `fileNames` array is sent beside `databaseName` as given; this method does not
            // check whether it is null or empty.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/RestoreDatabase"), new { databaseName, fileNames }));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task RestoreDatabaseAsync(string databaseName, string[] fileNames)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/RestoreDatabase"), new { databaseName, fileNames });
            if (!response.IsSuccess) throw response.GetException();
        }

        // --- User Management ---

        public bool UserExists(string userName)
        {
            // The body is the bare `userName` string. As with the other existence checks, `false`
            // is a successful answer and errors are thrown.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DatabaseServer/UserExists"), userName));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<bool> UserExistsAsync(string userName)
        {
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("DatabaseServer/UserExists"), userName);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public string[] GetUsers()
        {
            // An empty anonymous object is the body, matching `GetDatabases`. The user names array
            // is returned as received.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetUsers"), new { }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string[]> GetUsersAsync()
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetUsers"), new { });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public SqlUser GetUser(string username, string[] databases)
        {
            // `username` and the `databases` array go out in one object, and the `SqlUser` from
            // `Data` is returned.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SqlUser, object>(EnviromentHelper.GetUri("DatabaseServer/GetUser"), new { username, databases }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public async Task<SqlUser> GetUserAsync(string username, string[] databases)
        {
            var response = await SendPostRequestAsync<SqlUser, object>(EnviromentHelper.GetUri("DatabaseServer/GetUser"), new { username, databases });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public void CreateUser(SqlUser user, string password)
        {
            // The password travels as its own property beside the `SqlUser`, not inside it. The
            // payload therefore has exactly two properties, `user` and `password`.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/CreateUser"), new { user, password }));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task CreateUserAsync(SqlUser user, string password)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/CreateUser"), new { user, password });
            if (!response.IsSuccess) throw response.GetException();
        }

        public void UpdateUser(SqlUser user, string[] databases)
        {
            // The `SqlUser` and a `databases` array are posted together; nothing is returned on
            // success.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/UpdateUser"), new { user, databases }));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task UpdateUserAsync(SqlUser user, string[] databases)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/UpdateUser"), new { user, databases });
            if (!response.IsSuccess) throw response.GetException();
        }

        public void DeleteUser(string username, string[] databases)
        {
            // Deletion names the user by string and passes a `databases` array in the same object.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/DeleteUser"), new { username, databases }));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task DeleteUserAsync(string username, string[] databases)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/DeleteUser"), new { username, databases });
            if (!response.IsSuccess) throw response.GetException();
        }

        public void ChangeUserPassword(string username, string password)
        {
            // Only `username` and the new `password` are sent, as two properties of one object.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ChangeUserPassword"), new { username, password }));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task ChangeUserPasswordAsync(string username, string password)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ChangeUserPassword"), new { username, password });
            if (!response.IsSuccess) throw response.GetException();
        }

        public void UpdateUserHosts(SqlUser user)
        {
            // The `SqlUser` itself is the body here, unwrapped, unlike `UpdateUser`, which nests
            // it under a `user` property.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/UpdateUserHosts"), user));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task UpdateUserHostsAsync(SqlUser user)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/UpdateUserHosts"), user);
            if (!response.IsSuccess) throw response.GetException();
        }

        public string[] GetUserHosts(string username)
        {
            // The bare username string is the body, and the host list comes back as the response's
            // string array.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetUserHosts"), username));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string[]> GetUserHostsAsync(string username)
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetUserHosts"), username);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public string[] GetUserDatabases(SqlUser user, string[] databasesArray)
        {
            // The array property is named `databasesArray`, not `databases` as in `GetUser` and
            // `UpdateUser`, because it takes the parameter's name. Renaming the parameter changes
            // the field sent.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetUserDatabases"), new { user, databasesArray }));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string[]> GetUserDatabasesAsync(SqlUser user, string[] databasesArray)
        {
            var response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DatabaseServer/GetUserDatabases"), new { user, databasesArray });
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public void RemoveApplicationPoolUserLogin(string appPoolUser)
        {
            // A single name is posted as a bare string. To remove several names from one database,
            // use `RemoveApplicationPoolUsersFromDatabase` instead.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/RemoveApplicationPoolUserLogin"), appPoolUser));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task RemoveApplicationPoolUserLoginAsync(string appPoolUser)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/RemoveApplicationPoolUserLogin"), appPoolUser);
            if (!response.IsSuccess) throw response.GetException();
        }

        public void RemoveApplicationPoolUsersFromDatabase(string databaseName, string[] appPoolUsers)
        {
            // `databaseName` and the `appPoolUsers` array are posted together in one request, not
            // one request per name.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/RemoveApplicationPoolUsersFromDatabase"), new { databaseName, appPoolUsers }));
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task RemoveApplicationPoolUsersFromDatabaseAsync(string databaseName, string[] appPoolUsers)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/RemoveApplicationPoolUsersFromDatabase"), new { databaseName, appPoolUsers });
            if (!response.IsSuccess) throw response.GetException();
        }

        public string GetPhpMyAdminLoginToken(SqlUser user)
        {
            // The `SqlUser` is the unwrapped body, and the token string from `Data` is returned
            // without inspection.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/GetPhpMyAdminLoginToken"), user));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string> GetPhpMyAdminLoginTokenAsync(SqlUser user)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/GetPhpMyAdminLoginToken"), user);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        // --- Suspension ---

        public string SuspendDatabase(string databaseName)
        {
            // The string returned here comes straight from `Data`, and this class keeps no copy of
            // it. A caller that needs it later must store it.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/SuspendDatabase"), databaseName));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
        
        public async Task<string> SuspendDatabaseAsync(string databaseName)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DatabaseServer/SuspendDatabase"), databaseName);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public void ResumeDatabase(string databaseName, string providerStateData)
        {
            // `databaseName` and `providerStateData` are sent together as two properties, and
            // nothing is returned on success.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ResumeDatabase"), new { databaseName, providerStateData }));
            if (!response.IsSuccess) throw response.GetException();
        }
        
        public async Task ResumeDatabaseAsync(string databaseName, string providerStateData)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("DatabaseServer/ResumeDatabase"), new { databaseName, providerStateData });
            if (!response.IsSuccess) throw response.GetException();
        }

        public DatabaseState GetDatabaseState(string databaseName)
        {
            // This fetches one database's state per request, using the bare name string as the
            // body.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DatabaseState, object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabaseState"), databaseName));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public async Task<DatabaseState> GetDatabaseStateAsync(string databaseName)
        {
            var response = await SendPostRequestAsync<DatabaseState, object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabaseState"), databaseName);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public DatabaseStateEntry[] GetDatabaseStates(string[] databaseNames)
        {
            // The bare `databaseNames` array is the body, so many states come back from one
            // request. The entries are returned as received.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<DatabaseStateEntry[], object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabaseStates"), databaseNames));
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }

        public async Task<DatabaseStateEntry[]> GetDatabaseStatesAsync(string[] databaseNames)
        {
            var response = await SendPostRequestAsync<DatabaseStateEntry[], object>(EnviromentHelper.GetUri("DatabaseServer/GetDatabaseStates"), databaseNames);
            if (!response.IsSuccess) throw response.GetException();

            return response.Data;
        }
    }
}
