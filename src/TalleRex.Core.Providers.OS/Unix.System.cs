using System.Diagnostics;
using System.Net.NetworkInformation;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.Providers.OS
{
    public partial class Unix
    {
        private const string HostsFile = "/etc/hosts";
        private const string EnvironmentFile = "/etc/environment";
        private const string OdbcDriversFile = "/etc/odbcinst.ini";
        private const string OdbcSourcesFile = "/etc/odbc.ini";

        /// <summary>Runs the program and returns its output; a non-zero exit throws with its errors where <paramref name="check"/>.</summary>
        private static string Run(string program, IEnumerable<string> args, bool check = true)
        {
            var start = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start)!;
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (check && process.ExitCode != 0)
                throw new InvalidOperationException($"{program} exited with {process.ExitCode}: {error.Result.Trim()}");
            return output;
        }

        #region The server

        public void RebootSystem() => Run("shutdown", ["-r", "now"]);

        /// <summary>Core.Server has authenticated the call before it gets here; this provider runs as Core.Server's account and holds no credentials of its own to check.</summary>
        public void AuthenticationCheck()
        {
        }

        public string Execute(string path, string args, string outputFile = null, bool append = false)
        {
            var start = new ProcessStartInfo(path, args ?? "") { RedirectStandardOutput = true, RedirectStandardError = true };
            using var process = Process.Start(start)!;
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd() + error.Result;
            process.WaitForExit();
            if (!string.IsNullOrEmpty(outputFile))
            {
                if (append)
                    File.AppendAllText(outputFile, output);
                else
                    File.WriteAllText(outputFile, output);
            }
            return output;
        }

        /// <summary>The addresses that answer pings of rising TTL on the way to the host, up to 30 hops.</summary>
        public TraceRouteResult TraceRoute(string host)
        {
            var hops = new List<string>();
            using var ping = new Ping();
            for (var ttl = 1; ttl <= 30; ttl++)
            {
                var reply = ping.Send(host, 3000, new byte[32], new PingOptions(ttl, true));
                hops.Add(reply.Address?.ToString() ?? "*");
                if (reply.Status == IPStatus.Success)
                    return new TraceRouteResult { Host = host, Reached = true, Hops = hops.ToArray() };
            }
            return new TraceRouteResult { Host = host, Reached = false, Hops = hops.ToArray() };
        }

        #endregion

        #region Sessions, processes, services

        /// <summary>The logged-in users (who -u), each session known by the id of its login process.</summary>
        public TerminalSession[] GetTerminalServicesSessions() =>
            Run("who", ["-u"]).Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Select(p => (Fields: p, Pid: p.Skip(2).Select(t => int.TryParse(t, out var n) ? n : (int?)null).LastOrDefault(n => n != null)))
                .Where(s => s.Pid != null)
                .Select(s => new TerminalSession
                {
                    Username = s.Fields[0],
                    SessionId = s.Pid!.Value,
                    Status = s.Fields[1],
                }).ToArray();

        /// <summary>Hangs up the session's login process, which logs the user off.</summary>
        public void CloseTerminalServicesSession(int sessionId) => Run("kill", ["-HUP", sessionId.ToString()]);

        /// <summary>The processes, their owners from /proc; CPU time in milliseconds, memory in bytes.</summary>
        public SystemProcess[] GetSystemProcesses()
        {
            var users = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')).Where(p => p.Length > 2)
                .GroupBy(p => p[2]).ToDictionary(g => g.Key, g => g.First()[0]);
            var result = new List<SystemProcess>();
            foreach (var process in Process.GetProcesses())
                using (process)
                    try
                    {
                        var uid = File.ReadLines($"/proc/{process.Id}/status").FirstOrDefault(l => l.StartsWith("Uid:"))?
                            .Split('\t', StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1);
                        result.Add(new SystemProcess
                        {
                            Pid = process.Id,
                            Name = process.ProcessName,
                            Username = uid != null && users.TryGetValue(uid, out var name) ? name : uid,
                            CpuUsage = (long)process.TotalProcessorTime.TotalMilliseconds,
                            MemUsage = process.WorkingSet64,
                            CommandLine = File.ReadAllText($"/proc/{process.Id}/cmdline").Replace('\0', ' ').Trim(),
                        });
                    }
                    catch (Exception e) when (e is IOException or InvalidOperationException or UnauthorizedAccessException)
                    {
                        // the process ended while it was read
                    }
            return result.ToArray();
        }

        public void TerminateSystemProcess(int pid)
        {
            using var process = Process.GetProcessById(pid);
            process.Kill(true);
        }

        /// <summary>The systemd services (systemctl); a running one can be stopped, paused and continued.</summary>
        public SystemService[] GetSystemServices() =>
            Run("systemctl", ["list-units", "--type=service", "--all", "--no-legend", "--plain", "--no-pager"])
                .Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Split(' ', 5, StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length >= 4)
                .Select(p => new SystemService
                {
                    Id = p[0],
                    Name = p.Length > 4 ? p[4] : p[0],
                    Status = p[3] == "running" ? SystemServiceStatus.Started : SystemServiceStatus.Stopped,
                    CanStop = p[3] == "running",
                    CanPauseAndContinue = p[3] == "running",
                }).ToArray();

        /// <summary>Starts or stops the service; pausing and continuing stop and continue its processes.</summary>
        public void ChangeSystemServiceStatus(string id, SystemServiceStatus status) =>
            Run("systemctl", status switch
            {
                SystemServiceStatus.Started => ["start", id],
                SystemServiceStatus.Stopped => ["stop", id],
                SystemServiceStatus.Pause => ["kill", "--signal=SIGSTOP", id],
                _ => ["kill", "--signal=SIGCONT", id],
            });

        #endregion

        #region Logs

        /// <summary>The folder whose files are the server's logs: the service's LogDirectory, /var/log where none is set.</summary>
        private string LogDirectory => string.IsNullOrEmpty(ProviderSettings["LogDirectory"]) ? "/var/log" : ProviderSettings["LogDirectory"];

        private string LogFile(string logName)
        {
            var path = Path.GetFullPath(Path.Combine(LogDirectory, logName));
            if (!path.StartsWith(Path.GetFullPath(LogDirectory).TrimEnd('/') + "/"))
                throw new ArgumentException($"{logName} is not a log of {LogDirectory}.", nameof(logName));
            return path;
        }

        /// <summary>The text files of the log folder, by their paths in it.</summary>
        public string[] GetLogNames() =>
            Directory.EnumerateFiles(LogDirectory, "*", new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true })
                .Where(f => f.EndsWith(".log") || !Path.GetFileName(f).Contains('.'))
                .Select(f => Path.GetRelativePath(LogDirectory, f)).OrderBy(f => f).ToArray();

        /// <summary>The log's lines, newest first; a line that tells of an error, a failure or a critical state is an Error, any other a Warning.</summary>
        public SystemLogEntry[] GetLogEntries(string logName)
        {
            var file = new FileInfo(LogFile(logName));
            return File.ReadLines(file.FullName).Where(l => l.Trim().Length > 0).Reverse().Select(l => new SystemLogEntry
            {
                EntryType = l.Contains("error", StringComparison.OrdinalIgnoreCase) || l.Contains("fail", StringComparison.OrdinalIgnoreCase)
                    || l.Contains("crit", StringComparison.OrdinalIgnoreCase) ? SystemLogEntryType.Error : SystemLogEntryType.Warning,
                Created = file.LastWriteTime,
                Source = logName,
                MachineName = Environment.MachineName,
                Message = l,
            }).ToArray();
        }

        public SystemLogEntriesPaged GetLogEntriesPaged(string logName, int startRow, int maximumRows)
        {
            var entries = GetLogEntries(logName);
            return new SystemLogEntriesPaged { Count = entries.Length, Entries = entries.Skip(startRow).Take(maximumRows).ToArray() };
        }

        /// <summary>The entries of the type whose named column (Source or Message, any other the message) holds filterValue.</summary>
        public SystemLogEntriesPaged GetLogEntriesPagedExt(string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows)
        {
            var entries = GetLogEntries(logName).Where(e => e.EntryType == entryType && (string.IsNullOrEmpty(filterValue)
                || (filterColumn == nameof(SystemLogEntry.Source) ? e.Source : e.Message).Contains(filterValue, StringComparison.OrdinalIgnoreCase))).ToArray();
            return new SystemLogEntriesPaged { Count = entries.Length, Entries = entries.Skip(startRow).Take(maximumRows).ToArray() };
        }

        /// <summary>Empties the log file.</summary>
        public void ClearLog(string logName) => File.WriteAllText(LogFile(logName), "");

        #endregion

        #region Hosts file and proxy

        private static void EditHosts(Func<List<string>, List<string>> edit) =>
            File.WriteAllLines(HostsFile, edit(File.ReadAllLines(HostsFile).ToList()));

        public void UpdateHostsEntry(string oldEntry, string newEntry) =>
            EditHosts(lines => lines.Select(l => l.Trim() == oldEntry?.Trim() ? newEntry : l).ToList());

        public void AddHostsEntry(string entry) => EditHosts(lines => [.. lines, entry]);

        public void RemoveHostsEntry(string entry) => EditHosts(lines => lines.Where(l => l.Trim() != entry?.Trim()).ToList());

        private static readonly string[] ProxyVariables = ["http_proxy", "https_proxy", "ftp_proxy", "all_proxy"];

        /// <summary>
        /// The system's proxies as the variables of /etc/environment that programs go out through (all_proxy the SOCKS
        /// one, no_proxy the bypass list), "user:password@" before the address where credentials are used; a proxy not
        /// enabled is taken out, and UseExistingPassword keeps the password the variable holds.
        /// </summary>
        public void SetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            var lines = File.Exists(EnvironmentFile) ? File.ReadAllLines(EnvironmentFile).ToList() : [];
            var current = ReadEnvironment(lines);
            ProxySettings[] proxies = [httpProxy, httpsProxy, ftpProxy, socksProxy];
            lines.RemoveAll(l => ProxyVariables.Append("no_proxy").Contains(l.Split('=')[0].Trim()));
            for (var i = 0; i < ProxyVariables.Length; i++)
            {
                var proxy = proxies[i];
                if (proxy is not { Enabled: true } || string.IsNullOrEmpty(proxy.Address))
                    continue;
                var password = proxy.UseExistingPassword && current.TryGetValue(ProxyVariables[i], out var old) ? ToProxySettings(old).Password : proxy.Password;
                var credentials = proxy.UseCredentials ? $"{Uri.EscapeDataString(proxy.UserName ?? "")}:{Uri.EscapeDataString(password ?? "")}@" : "";
                var scheme = proxy.Address.Contains("://") ? proxy.Address[..(proxy.Address.IndexOf("://") + 3)] : i == 3 ? "socks5://" : "http://";
                lines.Add($"{ProxyVariables[i]}=\"{scheme}{credentials}{proxy.Address[(proxy.Address.Contains("://") ? proxy.Address.IndexOf("://") + 3 : 0)..]}\"");
            }
            if (!string.IsNullOrWhiteSpace(bypassList))
                lines.Add($"no_proxy=\"{string.Join(',', bypassList.Split([';', ',', ' '], StringSplitOptions.RemoveEmptyEntries))}\"");
            File.WriteAllLines(EnvironmentFile, lines);
        }

        /// <summary>Fills the settings given from the proxy variables of /etc/environment.</summary>
        public void GetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            var current = ReadEnvironment(File.Exists(EnvironmentFile) ? File.ReadAllLines(EnvironmentFile) : []);
            ProxySettings[] proxies = [httpProxy, httpsProxy, ftpProxy, socksProxy];
            for (var i = 0; i < ProxyVariables.Length; i++)
            {
                if (proxies[i] == null)
                    continue;
                var found = current.TryGetValue(ProxyVariables[i], out var value) ? ToProxySettings(value) : new ProxySettings();
                (proxies[i].Enabled, proxies[i].Address, proxies[i].UseCredentials, proxies[i].UserName, proxies[i].Password) =
                    (found.Enabled, found.Address, found.UseCredentials, found.UserName, found.Password);
            }
        }

        private static Dictionary<string, string> ReadEnvironment(IEnumerable<string> lines) =>
            lines.Select(l => l.Split('=', 2)).Where(p => p.Length == 2)
                .GroupBy(p => p[0].Trim()).ToDictionary(g => g.Key, g => g.Last()[1].Trim().Trim('"'));

        private static ProxySettings ToProxySettings(string value)
        {
            var uri = new Uri(value);
            var credentials = uri.UserInfo.Split(':', 2);
            return new ProxySettings
            {
                Enabled = true,
                Address = uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped),
                UseCredentials = uri.UserInfo.Length > 0,
                UserName = uri.UserInfo.Length > 0 ? Uri.UnescapeDataString(credentials[0]) : null,
                Password = credentials.Length > 1 ? Uri.UnescapeDataString(credentials[1]) : null,
            };
        }

        #endregion

        #region ODBC data sources (unixODBC)

        /// <summary>The sections of an ini file, each with its keys, in file order.</summary>
        private static List<(string Name, Dictionary<string, string> Keys)> ReadIni(string path)
        {
            var sections = new List<(string, Dictionary<string, string>)>();
            if (!File.Exists(path))
                return sections;
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != ';' && l[0] != '#'))
                if (line.StartsWith('[') && line.EndsWith(']'))
                    sections.Add((line[1..^1], new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)));
                else if (sections.Count > 0 && line.Split('=', 2) is [var key, var value])
                    sections[^1].Item2[key.Trim()] = value.Trim();
            return sections;
        }

        private static void WriteIni(string path, IEnumerable<(string Name, Dictionary<string, string> Keys)> sections) =>
            File.WriteAllLines(path, sections.SelectMany(s => new[] { $"[{s.Name}]" }.Concat(s.Keys.Select(k => $"{k.Key} = {k.Value}")).Append("")));

        /// <summary>The drivers that unixODBC has installed (/etc/odbcinst.ini).</summary>
        public string[] GetInstalledOdbcDrivers() => ReadIni(OdbcDriversFile).Select(s => s.Name).Where(n => n != "ODBC").ToArray();

        /// <summary>The system data sources (/etc/odbc.ini).</summary>
        public string[] GetDSNNames() => ReadIni(OdbcSourcesFile).Select(s => s.Name).Where(n => n != "ODBC Data Sources").ToArray();

        /// <summary>The data source's keys (Driver, Server, Database...) as the item's properties.</summary>
        public SystemDSN GetDSN(string dsnName)
        {
            var section = ReadIni(OdbcSourcesFile).FirstOrDefault(s => s.Name == dsnName);
            return section.Keys == null ? null : new SystemDSN { Name = dsnName, Properties = new Dictionary<string, string>(section.Keys) };
        }

        /// <summary>A section of /etc/odbc.ini named after the data source, holding its properties.</summary>
        public void CreateDSN(SystemDSN dsn)
        {
            var sections = ReadIni(OdbcSourcesFile);
            if (sections.Any(s => s.Name == dsn.Name))
                throw new InvalidOperationException($"The data source {dsn.Name} exists already.");
            sections.Add((dsn.Name, new Dictionary<string, string>(dsn.Properties ?? new())));
            WriteIni(OdbcSourcesFile, sections);
        }

        public void UpdateDSN(SystemDSN dsn)
        {
            var sections = ReadIni(OdbcSourcesFile);
            var index = sections.FindIndex(s => s.Name == dsn.Name);
            if (index < 0)
                throw new InvalidOperationException($"The data source {dsn.Name} is not found.");
            sections[index] = (dsn.Name, new Dictionary<string, string>(dsn.Properties ?? new()));
            WriteIni(OdbcSourcesFile, sections);
        }

        public void DeleteDSN(string dsnName) => WriteIni(OdbcSourcesFile, ReadIni(OdbcSourcesFile).Where(s => s.Name != dsnName));

        #endregion
    }
}
