using System.Data;
using System.IO.Compression;
using MySqlConnector;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Database;

namespace TalleRex.Core.Providers.Database.MySQL;

/// <summary>
/// A MySQL (or MariaDB) server of a MySQL service: its databases and the logins of the spaces, reached at the
/// service's InternalAddress (host, or host:port / host,port; Port when set) with its RootLogin and RootPassword.
/// A login stands once per host it may connect from; "%" is any host.
/// </summary>
public class MySqlServer : HostingServiceProviderBase, IDatabaseServer
{
    private static readonly string[] SystemDatabases = ["information_schema", "mysql", "performance_schema", "sys"];
    private static readonly string[] SystemUsers = ["root", "mysql", "mariadb.sys", "mysql.sys", "mysql.session", "mysql.infoschema", ""];

    /// <summary>The schema comment that marks a suspended database (its users' grants taken away).</summary>
    private const string SuspendedComment = "Suspended";

    private string RootLogin => ProviderSettings["RootLogin"] ?? "root";

    private string ConnectionString(string database, string username, string password)
    {
        var address = (ProviderSettings["InternalAddress"] ?? "").Trim();
        var parts = address.Split(':', ',');
        var builder = new MySqlConnectionStringBuilder
        {
            Server = parts[0].Length == 0 ? "localhost" : parts[0].Trim(),
            Port = uint.TryParse(ProviderSettings["Port"], out var port) ? port
                : parts.Length > 1 && uint.TryParse(parts[1], out port) ? port : 3306,
            UserID = username,
            Password = password ?? "",
            Database = database ?? "",
            AllowUserVariables = true,
        };
        return builder.ConnectionString;
    }

    private MySqlConnection Open(string database = null, string username = null, string password = null)
    {
        var connection = new MySqlConnection(username == null
            ? ConnectionString(database, RootLogin, ProviderSettings["RootPassword"])
            : ConnectionString(database, username, password));
        connection.Open();
        return connection;
    }

    private static MySqlCommand Command(MySqlConnection connection, string sql, params object[] values)
    {
        var command = new MySqlCommand(sql, connection);
        foreach (var value in values)
            command.Parameters.Add(new MySqlParameter { Value = value ?? DBNull.Value });
        return command;
    }

    private void Execute(string sql, params object[] values)
    {
        using var connection = Open();
        using var command = Command(connection, sql, values);
        command.ExecuteNonQuery();
    }

    private List<string> Column(string sql, params object[] values)
    {
        using var connection = Open();
        using var command = Command(connection, sql, values);
        using var reader = command.ExecuteReader();
        var result = new List<string>();
        while (reader.Read())
            result.Add(reader.GetString(0));
        return result;
    }

    /// <summary>A database name as an identifier: in backquotes, a backquote doubled.</summary>
    private static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

    private static DataSet Fill(MySqlConnection connection, string commandText)
    {
        var result = new DataSet();
        using var adapter = new MySqlDataAdapter(commandText, connection);
        adapter.Fill(result);
        return result;
    }

    public override bool IsInstalled()
    {
        try
        {
            using var connection = Open();
            return true;
        }
        catch (MySqlException ex)
        {
            return ex.ErrorCode != MySqlErrorCode.UnableToConnectToHost;
        }
    }

    #region Queries

    public bool CheckConnectivity(string databaseName, string username, string password)
    {
        try
        {
            using var connection = Open(databaseName, username, password);
            return true;
        }
        catch (MySqlException)
        {
            return false;
        }
    }

    public DataSet ExecuteSqlQuery(string databaseName, string commandText)
    {
        using var connection = Open(databaseName);
        return Fill(connection, commandText);
    }

    public void ExecuteSqlNonQuery(string databaseName, string commandText)
    {
        using var connection = Open(databaseName);
        using var command = new MySqlCommand(commandText, connection);
        command.ExecuteNonQuery();
    }

    public DataSet ExecuteSqlQuerySafe(string databaseName, string username, string password, string commandText)
    {
        using var connection = Open(databaseName, username, password);
        return Fill(connection, commandText);
    }

    public void ExecuteSqlNonQuerySafe(string databaseName, string username, string password, string commandText)
    {
        using var connection = Open(databaseName, username, password);
        using var command = new MySqlCommand(commandText, connection);
        command.ExecuteNonQuery();
    }

    #endregion

    #region Databases

    public bool DatabaseExists(string databaseName) =>
        Column("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?", databaseName).Count > 0;

    public string[] GetDatabases() =>
        Column("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA ORDER BY SCHEMA_NAME")
            .Where(d => !SystemDatabases.Contains(d, StringComparer.OrdinalIgnoreCase)).ToArray();

    /// <summary>The users granted on the database (its rows in mysql.db), by name.</summary>
    private string[] DatabaseUsers(string databaseName) =>
        Column("SELECT DISTINCT User FROM mysql.db WHERE Db = ? ORDER BY User", databaseName).ToArray();

    /// <summary>The database with its users and its size in MB (data and indexes); null when there is none.</summary>
    public SqlDatabase GetDatabase(string databaseName)
    {
        if (!DatabaseExists(databaseName))
            return null;
        var size = Column("SELECT CAST(COALESCE(SUM(DATA_LENGTH + INDEX_LENGTH), 0) AS CHAR) FROM information_schema.TABLES WHERE TABLE_SCHEMA = ?",
            databaseName).FirstOrDefault();
        return new SqlDatabase
        {
            Name = databaseName,
            DataName = databaseName,
            DataSize = (int)Math.Ceiling(decimal.Parse(size ?? "0", System.Globalization.CultureInfo.InvariantCulture) / (1024 * 1024)),
            Users = DatabaseUsers(databaseName),
        };
    }

    public void CreateDatabase(SqlDatabase database)
    {
        Execute("CREATE DATABASE " + Quote(database.Name));
        foreach (var user in database.Users ?? [])
            Grant(user, database.Name);
    }

    /// <summary>Gives the database to the users listed and takes it from its other users.</summary>
    public void UpdateDatabase(SqlDatabase database)
    {
        var users = database.Users ?? [];
        foreach (var user in DatabaseUsers(database.Name).Where(u => !users.Contains(u, StringComparer.OrdinalIgnoreCase)))
            Revoke(user, database.Name);
        foreach (var user in users)
            Grant(user, database.Name);
    }

    /// <summary>The items of a deleted space: its databases are dropped and its logins removed.</summary>
    public override void DeleteServiceItems(ServiceProviderItem[] items)
    {
        foreach (var item in items ?? [])
            if (item is SqlDatabase database)
                DeleteDatabase(database.Name);
            else if (item is SqlUser user)
                DeleteUser(user.Name, []);
    }

    /// <summary>Drops the database; its users stay, without their grants on it.</summary>
    public void DeleteDatabase(string databaseName)
    {
        foreach (var user in DatabaseUsers(databaseName))
            Revoke(user, databaseName);
        Execute("DROP DATABASE IF EXISTS " + Quote(databaseName));
    }

    /// <summary>MySQL keeps no log of a database's own to cut: its tables are optimized, which gives back their free space.</summary>
    public void TruncateDatabase(string databaseName)
    {
        foreach (var table in Column("SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = ? AND TABLE_TYPE = 'BASE TABLE'", databaseName))
            Execute("OPTIMIZE TABLE " + Quote(databaseName) + "." + Quote(table));
    }

    #endregion

    #region Backup and restore

    /// <summary>Backups and uploads are kept in this server's temporary folder.</summary>
    private static string TempFolder => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TalleRex.MySQL")).FullName;

    public byte[] GetTempFileBinaryChunk(string path, long offset, int length)
    {
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        stream.Seek(offset, SeekOrigin.Begin);
        var buffer = new byte[Math.Max(0, Math.Min(length, stream.Length - offset))];
        stream.ReadExactly(buffer);
        return buffer;
    }

    /// <summary>Appends to the file at path; the first chunk (no path) starts a new file named fileName. Returns its path.</summary>
    public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
    {
        if (string.IsNullOrEmpty(path))
            path = Path.Combine(Directory.CreateDirectory(Path.Combine(TempFolder, Guid.NewGuid().ToString("N"))).FullName, Path.GetFileName(fileName));
        using var stream = new FileStream(path, FileMode.Append, FileAccess.Write);
        stream.Write(chunk);
        return path;
    }

    /// <summary>Dumps the database as SQL into the temporary folder, zipped when asked; returns the file's path. A .bacpac is SQL Server's: the dump is SQL.</summary>
    public string BackupDatabase(string databaseName, string backupName, bool zipBackup, bool isBacpac)
    {
        var folder = Directory.CreateDirectory(Path.Combine(TempFolder, Guid.NewGuid().ToString("N"))).FullName;
        var name = Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(backupName) ? databaseName : backupName);
        var sqlPath = Path.Combine(folder, name + ".sql");
        using (var connection = Open(databaseName))
        using (var command = new MySqlCommand { Connection = connection })
        using (var backup = new MySqlBackup(command))
            backup.ExportToFile(sqlPath);
        if (!zipBackup)
            return sqlPath;
        var zipPath = Path.Combine(folder, name + ".zip");
        using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            zip.CreateEntryFromFile(sqlPath, Path.GetFileName(sqlPath));
        File.Delete(sqlPath);
        return zipPath;
    }

    /// <summary>Runs the SQL files (or the .sql entries of zipped ones) on the database.</summary>
    public void RestoreDatabase(string databaseName, string[] fileNames)
    {
        using var connection = Open(databaseName);
        using var command = new MySqlCommand { Connection = connection };
        using var backup = new MySqlBackup(command);
        foreach (var file in fileNames ?? [])
        {
            if (!file.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                backup.ImportFromFile(file);
                continue;
            }
            using var zip = ZipFile.OpenRead(file);
            foreach (var entry in zip.Entries.Where(e => e.Name.EndsWith(".sql", StringComparison.OrdinalIgnoreCase)))
            {
                using var reader = new StreamReader(entry.Open());
                backup.ImportFromString(reader.ReadToEnd());
            }
        }
    }

    #endregion

    #region Users

    public bool UserExists(string userName) => GetUserHosts(userName).Length > 0;

    public string[] GetUsers() =>
        Column("SELECT DISTINCT User FROM mysql.user ORDER BY User")
            .Where(u => !SystemUsers.Contains(u, StringComparer.OrdinalIgnoreCase) && !string.Equals(u, RootLogin, StringComparison.OrdinalIgnoreCase))
            .ToArray();

    public string[] GetUserHosts(string username) =>
        Column("SELECT Host FROM mysql.user WHERE User = ? ORDER BY Host", username).ToArray();

    /// <summary>The databases (of those given, all when none are) that the login is granted on.</summary>
    private string[] GrantedDatabases(string username, string[] databases)
    {
        var granted = Column("SELECT DISTINCT Db FROM mysql.db WHERE User = ?", username);
        return databases == null ? granted.ToArray()
            : databases.Where(d => granted.Contains(d, StringComparer.OrdinalIgnoreCase)).ToArray();
    }

    /// <summary>The login with its hosts and the databases (of those given) that it is granted on; null when there is none.</summary>
    public SqlUser GetUser(string username, string[] databases)
    {
        var hosts = GetUserHosts(username);
        if (hosts.Length == 0)
            return null;
        return new SqlUser { Name = username, Hosts = hosts, Databases = GrantedDatabases(username, databases) };
    }

    public string[] GetUserDatabases(SqlUser user, string[] databasesArray) => GrantedDatabases(user.Name, databasesArray);

    public void CreateUser(SqlUser user, string password)
    {
        var hosts = user.Hosts?.Length > 0 ? user.Hosts : ["%"];
        foreach (var host in hosts)
            Execute("CREATE USER ?@? IDENTIFIED BY ?", user.Name, host, password);
        foreach (var database in user.Databases ?? [])
            Grant(user.Name, database);
    }

    /// <summary>Grants the login (at each of its hosts) the databases chosen of those given, and revokes the others.</summary>
    public void UpdateUser(SqlUser user, string[] databases)
    {
        var chosen = user.Databases ?? [];
        var granted = GrantedDatabases(user.Name, null);
        foreach (var database in databases ?? [])
        {
            var wanted = chosen.Contains(database, StringComparer.OrdinalIgnoreCase);
            if (wanted && !granted.Contains(database, StringComparer.OrdinalIgnoreCase))
                Grant(user.Name, database);
            else if (!wanted && granted.Contains(database, StringComparer.OrdinalIgnoreCase))
                Revoke(user.Name, database);
        }
    }

    public void DeleteUser(string username, string[] databases)
    {
        foreach (var host in GetUserHosts(username))
            Execute("DROP USER ?@?", username, host);
    }

    public void ChangeUserPassword(string username, string password)
    {
        foreach (var host in GetUserHosts(username))
            Execute("ALTER USER ?@? IDENTIFIED BY ?", username, host, password);
    }

    /// <summary>
    /// Makes the login stand at the hosts given: a new host gets the login with its password and database grants
    /// (from a host it stands at), a host no longer given loses it.
    /// </summary>
    public void UpdateUserHosts(SqlUser user)
    {
        var current = GetUserHosts(user.Name);
        var hosts = user.Hosts?.Length > 0 ? user.Hosts : ["%"];
        if (current.Length == 0)
            return;
        var model = current[0];
        var hash = Column("SELECT authentication_string FROM mysql.user WHERE User = ? AND Host = ?", user.Name, model).FirstOrDefault() ?? "";
        var databases = Column("SELECT Db FROM mysql.db WHERE User = ? AND Host = ?", user.Name, model);
        foreach (var host in hosts.Where(h => !current.Contains(h, StringComparer.OrdinalIgnoreCase)))
        {
            Execute("CREATE USER ?@? IDENTIFIED BY PASSWORD ?", user.Name, host, hash);
            foreach (var database in databases)
                Execute("GRANT ALL PRIVILEGES ON " + Quote(database) + ".* TO ?@?", user.Name, host);
        }
        foreach (var host in current.Where(h => !hosts.Contains(h, StringComparer.OrdinalIgnoreCase)))
            Execute("DROP USER ?@?", user.Name, host);
    }

    private void Grant(string username, string database)
    {
        foreach (var host in GetUserHosts(username))
            Execute("GRANT ALL PRIVILEGES ON " + Quote(database) + ".* TO ?@?", username, host);
    }

    private void Revoke(string username, string database)
    {
        foreach (var host in Column("SELECT Host FROM mysql.db WHERE User = ? AND Db = ?", username, database))
            Execute("REVOKE ALL PRIVILEGES ON " + Quote(database) + ".* FROM ?@?", username, host);
    }

    /// <summary>An application pool's identity stands here as a login of its name: it is dropped.</summary>
    public void RemoveApplicationPoolUserLogin(string appPoolUser) => DeleteUser(appPoolUser, null);

    public void RemoveApplicationPoolUsersFromDatabase(string databaseName, List<string> appPoolUsers)
    {
        foreach (var user in appPoolUsers ?? [])
            Revoke(user, databaseName);
    }

    /// <summary>
    /// phpMyAdmin's sign-on token is phpMyAdmin's, not the database server's: the service's database browser is
    /// reached through its BrowseUrl and BrowseParameters instead.
    /// </summary>
    public string GetPhpMyAdminLoginToken(SqlUser user) =>
        throw new NotSupportedException("The MySQL server issues no phpMyAdmin sign-on token; the service's BrowseUrl opens its database browser.");

    #endregion

    #region States

    /// <summary>Takes the database from its users (their grants) and marks it; returns the users, which ResumeDatabase gives it back to.</summary>
    public string SuspendDatabase(string databaseName)
    {
        var users = DatabaseUsers(databaseName);
        foreach (var user in users)
            Revoke(user, databaseName);
        Execute("ALTER DATABASE " + Quote(databaseName) + " COMMENT = ?", SuspendedComment);
        return string.Join(",", users);
    }

    public void ResumeDatabase(string databaseName, string providerStateData)
    {
        foreach (var user in (providerStateData ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            Grant(user, databaseName);
        Execute("ALTER DATABASE " + Quote(databaseName) + " COMMENT = ''");
    }

    public DatabaseState GetDatabaseState(string databaseName) =>
        GetDatabaseStates([databaseName]).First().State;

    public DatabaseStateEntry[] GetDatabaseStates(string[] databaseNames)
    {
        var states = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        using (var connection = Open())
        using (var command = Command(connection, "SELECT SCHEMA_NAME, SCHEMA_COMMENT FROM information_schema.SCHEMATA"))
        using (var reader = command.ExecuteReader())
            while (reader.Read())
                states[reader.GetString(0)] = reader.IsDBNull(1) ? "" : reader.GetString(1);
        return (databaseNames ?? []).Select(name => new DatabaseStateEntry
        {
            DatabaseName = name,
            State = !states.TryGetValue(name, out var comment) ? DatabaseState.Unknown
                : comment == SuspendedComment ? DatabaseState.Suspended : DatabaseState.Online,
        }).ToArray();
    }

    #endregion
}
