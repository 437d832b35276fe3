using TalleRex.Base.Upgrade;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Filters;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Cryptography;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml.Linq;

namespace TalleRex.Core.WebDavPortal.Server.HostedServices
{
    /// <summary>
    /// Registers this portal instance in the shared database at startup. If the first attempt
    /// fails, it keeps retrying in the background, and the application is never held back from
    /// starting.
    /// </summary>
    public class HostedService : IHostedService
    {
        private readonly IServiceScopeFactory _scopeFactory;
        private readonly IConfiguration _configuration;
        private readonly IHostEnvironment _hostEnvironment;
        private readonly IServer _server;
        private readonly WebDavPortalInstanceRegistration _registration;
        private IServiceScope? _scope;
        private CancellationTokenSource? _registrationRetries;
        private string? _lastRegistrationProblem;

        public HostedService(
            IServiceScopeFactory scopeFactory,
            IConfiguration configuration,
            IHostEnvironment hostEnvironment,
            IServer server,
            WebDavPortalInstanceRegistration registration)
        {
            _scopeFactory = scopeFactory;
            _configuration = configuration;
            _hostEnvironment = hostEnvironment;
            _server = server;
            _registration = registration;
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            // The scope is held for the whole lifetime of the service, because AuditLogHelper
            // keeps the proxy provider taken from it. StopAsync disposes the scope.
            _scope = this._scopeFactory.CreateScope();

            // The audit logger is static, so it gets the proxy provider this way rather than through
            // constructor injection.
            AuditLogHelper.ProxyProvider = _scope.ServiceProvider.GetService<IProxyProvider>();

            var registered = await TryRegisterInstanceAsync(cancellationToken);
            if (!registered)
            {
                // Retries run on a background task rather than delaying the application starting.
                RetryRegistrationInBackground();
            }
        }

        /// <summary>
        /// How long to wait between registration attempts. Together these keep retrying for about 8 minutes before
        /// giving up.
        /// </summary>
        private static readonly TimeSpan[] RegistrationRetryDelays =
        {
            TimeSpan.FromSeconds(15),
            TimeSpan.FromSeconds(30),
            TimeSpan.FromSeconds(60),
            TimeSpan.FromSeconds(120),
            TimeSpan.FromSeconds(240),
        };

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // Cancelling wakes the pending Task.Delay. The background task then ends through the
            // OperationCanceledException handler and does not report that it gave up.
            _registrationRetries?.Cancel();
            _scope?.Dispose();
            return Task.CompletedTask;
        }

        private void RetryRegistrationInBackground()
        {
            _registrationRetries = new CancellationTokenSource();
            var cancellationToken = _registrationRetries.Token;

            // The result is discarded on purpose. Every failure inside is caught and reported, so
            // no exception goes unobserved.
            _ = Task.Run(async () =>
            {
                try
                {
                    foreach (var delay in RegistrationRetryDelays)
                    {
                        // The delay comes before each attempt, because the first attempt already
                        // ran in StartAsync. The delays total 15+30+60+120+240 = 465 seconds,
                        // about 7.8 minutes.
                        await Task.Delay(delay, cancellationToken);

                        if (await TryRegisterInstanceAsync(cancellationToken))
                            return;
                    }

                    ReportGivingUp();
                }
                catch (OperationCanceledException)
                {
                    // The application is shutting down, which is not a registration problem.
                }
                catch (Exception ex)
                {
                    // Any other exception is reported here. This keeps a fault in the loop from
                    // going unseen.
                    ReportRegistrationProblem($"WebDAV Portal instance registration retries stopped unexpectedly. {ex}");
                }
            }, cancellationToken);
        }

        private void ReportGivingUp()
        {
            // The total is computed from the delay table, so the message stays correct if the
            // table changes. With the current table this is 7.8 minutes.
            var total = RegistrationRetryDelays.Aggregate(TimeSpan.Zero, (sum, delay) => sum + delay);

            ReportRegistrationProblem(
                $"WebDAV Portal instance registration failed and kept failing for {total.TotalMinutes:0.#} " +
                $"minutes. This instance will not appear in the Update Dashboard, and the Enterprise Server will " +
                $"not be able to read its version or upgrade it, until this application pool is restarted. The last " +
                $"attempt failed with: {_lastRegistrationProblem}");
        }

        /// <summary>
        /// Records this machine's row in <c>WebDavPortalInstances</c>, with its address and version.
        /// </summary>
        /// <remarks>
        /// A failure here never stops the application starting; it is recorded and false is returned.
        /// </remarks>
        private async Task<bool> TryRegisterInstanceAsync(CancellationToken cancellationToken)
        {
            try
            {
                var internalUrl = ResolveInternalUrl();
                if (string.IsNullOrEmpty(internalUrl))
                    return FailRegistration(
                        "the address the Enterprise Server should dial could not be determined from the site " +
                        "bindings and the local network interfaces. Set WebDavPortal:InternalUrl in appsettings " +
                        "to state it explicitly.");

                var (machineName, machineGuid, machineSid) = WebDavPortalInstanceLookup.GetMachineIdentity();
                var servicePath = this._hostEnvironment.ContentRootPath;

                using var scope = this._scopeFactory.CreateScope();
                // The context comes from a scope per attempt. Retries then never reuse a context
                // left in a failed state by an earlier attempt.
                await using var db = scope.ServiceProvider.GetRequiredService<IDbContextFactory>().Create();

                // The table is checked first so that a database without the migration gives a
                // clear, actionable message instead of a SQL error.
                var tableExists = await db.Database
                    .SqlQuery<int>($"SELECT COUNT(*) AS Value FROM sys.tables WHERE name = 'WebDavPortalInstances'")
                    .SingleAsync(cancellationToken) > 0;

                if (!tableExists)
                    return FailRegistration(
                        "the WebDavPortalInstances table does not exist yet. Run the Enterprise Server database " +
                        "migrations and restart this application pool.");

                var candidates = await WebDavPortalInstanceLookup.FindCandidateRowsAsync(
                    db, machineName, machineGuid, machineSid, cancellationToken);

                // Several rows may match this machine on name, GUID or SID. One is kept and
                // updated, and the rest are deleted in the same save.
                var instance = WebDavPortalInstanceLookup.PickThisMachine(candidates, machineName, machineGuid, machineSid);

                if (instance is null)
                {
                    instance = new WebDavPortalInstancesEntity();
                    db.WebDavPortalInstances.Add(instance);
                }
                else
                {
                    // The other candidate rows for this machine are removed, so only one row remains.
                    var stale = candidates.Where(x => !ReferenceEquals(x, instance)).ToArray();

                    if (stale.Length > 0)
                        db.WebDavPortalInstances.RemoveRange(stale);
                }

                instance.MachineName = machineName;
                instance.ServicePath = servicePath;
                instance.MachineSid = machineSid;
                instance.MachineGuid = machineGuid;
                instance.InternalUrl = internalUrl;

                // Only the encrypted form of the access token is stored in the shared database.
                instance.AccessToken = CryptoUtils.Encrypt(_registration.AccessToken,
                    scope.ServiceProvider.GetRequiredService<ICryptoController>());

                instance.Version = UpgradeHelper.GetCurrentVersion();
                // RegisteredUtc is refreshed on every successful registration, not only when the
                // row is first created.
                instance.RegisteredUtc = DateTimeOffset.UtcNow;

                await db.SaveChangesAsync(cancellationToken);
                return true;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                return FailRegistration(ex.ToString());
            }
        }

        /// <summary>
        /// Records the reason a registration failed, so the report made when the retries give up can say what went
        /// wrong rather than only that it did.
        /// </summary>
        private bool FailRegistration(string problem)
        {
            _lastRegistrationProblem = problem;
            return false;
        }

        private static void ReportRegistrationProblem(string message)
        {
            // Written to the audit log and also to a file, since the audit log itself may depend
            // on the database that just failed.
            AuditLogHelper.WriteAuditLogError(message);

            // Also written to a file in the application folder.
            try
            {
                System.IO.File.AppendAllText(
                    System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "startup-error.log"),
                    $"[{DateTime.UtcNow:O}] {message}{Environment.NewLine}");
            }
            catch
            {
                // Reporting is best-effort.
            }
        }

        /// <summary>The address this portal serves from, or null when it cannot be worked out.</summary>
        /// <remarks>
        /// The configured address is checked first, then the server's listening addresses, then the IIS site
        /// bindings of this application.
        /// </remarks>
        private string? ResolveInternalUrl()
        {
            var configured = _configuration["WebDavPortal:InternalUrl"];

            // A configured value always wins and is used as given, apart from the trailing slash.
            // It is not rewritten to a reachable host.
            if (!string.IsNullOrWhiteSpace(configured))
                return configured.TrimEnd('/');

            // Whichever address is found, a wildcard or a literal host is then swapped for a LAN
            // address so that the Enterprise Server can dial it.
            var selfSigned = GetKestrelAddress() ?? GetSiteBindingAddress();
            return selfSigned is null ? null : MakeAddressRemotelyReachable(selfSigned);
        }

        /// <summary>
        /// Returns one of the server's listening addresses, preferring an <c>https</c> one.
        /// </summary>
        private string? GetKestrelAddress()
        {
            var addresses = this._server.Features.Get<IServerAddressesFeature>()?.Addresses;

            if (addresses is not { Count: > 0 })
                return null;

            return PreferHttps(addresses, x => x.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        }

        private string? GetSiteBindingAddress()
        {
            try
            {
                var configPath = GetApplicationPoolConfigPath();
                if (configPath is null || !System.IO.File.Exists(configPath))
                    return null;

                var document = XDocument.Load(configPath);
                var sites = document.Descendants("sites").Elements("site");

                // This application's own site is the one with one of its virtual directories on this
                // content root.
                var site = sites.FirstOrDefault(s =>
                    s.Elements("application")
                     .Elements("virtualDirectory")
                     .Any(directory => IsContentRoot((string?)directory.Attribute("physicalPath"))));

                if (site is null)
                    return null;

                // Only http:// and https:// bindings map to URLs the Enterprise Server can dial.
                var bindings = site
                    .Elements("bindings")
                    .Elements("binding")
                    .Select(binding => new
                    {
                        Scheme = (string?)binding.Attribute("protocol"),
                        Information = (string?)binding.Attribute("bindingInformation"),
                    })
                    .Where(binding => binding.Scheme is "http" or "https" &&
                                      !string.IsNullOrEmpty(binding.Information))
                    .ToList();

                var binding = PreferHttps(bindings, x => x.Scheme == "https");
                if (binding is null)
                    return null;

                // IIS bindingInformation has the form "address:port:host", for example
                // "*:443:portal.local". Anything that does not split into three parts, or has an
                // empty port, is rejected.
                var parts = binding.Information!.Split(':');
                if (parts.Length != 3 || parts[1].Length == 0)
                    return null;

                // An empty host field falls back to the binding's address.
                var host = parts[2].Length > 0 ? parts[2] : parts[0];

                return $"{binding.Scheme}://{host}:{parts[1]}";
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Locates the application pool's configuration file from the <c>APP_POOL_CONFIG</c> environment
        /// variable, or else from the <c>-h</c> command line argument.
        /// </summary>
        private static string? GetApplicationPoolConfigPath()
        {
            var fromEnvironment = Environment.GetEnvironmentVariable("APP_POOL_CONFIG");
            if (!string.IsNullOrWhiteSpace(fromEnvironment))
                return fromEnvironment;

            var args = Environment.GetCommandLineArgs();
            // If "-h" is the last argument, no path follows it, so null is returned.
            var index = Array.IndexOf(args, "-h");
            if (index < 0 || index + 1 >= args.Length)
                return null;

            return args[index + 1];
        }

        /// <summary>
        /// Whether a virtual directory's physical path points at this application's content root.
        /// </summary>
        /// <remarks>
        /// Comparison ignores case and a trailing backslash.
        /// </remarks>
        private bool IsContentRoot(string? physicalPath)
        {
            if (string.IsNullOrEmpty(physicalPath))
                return false;

            return string.Equals(
                physicalPath.TrimEnd('\\'),
                this._hostEnvironment.ContentRootPath.TrimEnd('\\'),
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the first candidate served over <c>https</c>, falling back to whatever scheme is first.
        /// </summary>
        /// <remarks>
        /// One chooser for every possible origin, so the two sources cannot each decide the preference for themselves.
        /// </remarks>
        private static T? PreferHttps<T>(IEnumerable<T> candidates, Func<T, bool> isHttps) where T : class
        {
            var list = candidates.ToList();
            // When nothing is https, the first candidate is used, whatever its scheme. An empty
            // input gives null.
            return list.FirstOrDefault(isHttps) ?? list.FirstOrDefault();
        }

        /// <summary>
        /// Replaces a wildcard or literal non-loopback host with the machine's internal address.
        /// </summary>
        /// <remarks>
        /// Host names and loopback hosts are kept as they are.
        /// </remarks>
        private static string? MakeAddressRemotelyReachable(string address)
        {
            var schemeEnd = address.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd <= 0)
                return null;

            var scheme = address[..schemeEnd];
            var authority = address[(schemeEnd + 3)..].TrimEnd('/');
            string host;
            string port = string.Empty;

            // A bracketed IPv6 address with no port, such as "[::]", would otherwise be split at
            // its last inner colon.
            if (authority.EndsWith("]", StringComparison.Ordinal))
            {
                // Bare IPv6 address with no port. Treat the whole authority as the host.
                host = authority;
            }
            else
            {
                var colon = authority.LastIndexOf(':');
                host = colon > 0 ? authority[..colon] : authority;
                port = colon > 0 ? authority[colon..] : string.Empty;
            }

            // Loopback hosts are kept because they already identify a usable address. Host names
            // are kept because they already resolve.
            if (!IsLoopback(host) && !IsHostName(host))
            {
                var detected = GetInternalIpAddress();

                if (detected is null)
                    return null;

                host = detected;
            }

            return $"{scheme}://{host}{port}";
        }

        // Host spellings that mean "any address".
        private static readonly string[] WildcardHosts = { "*", "+", "0.0.0.0", "[::]", "[::0]", "::" };

        /// <summary>
        /// Whether the host is <c>localhost</c> or a loopback address.
        /// </summary>
        private static bool IsLoopback(string host)
        {
            return host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                   IPAddress.TryParse(host.Trim('[', ']'), out var address) && IPAddress.IsLoopback(address);
        }

        /// <summary>
        /// Whether the host is a name rather than a wildcard or a literal address.
        /// </summary>
        private static bool IsHostName(string host) =>
            !WildcardHosts.Contains(host, StringComparer.OrdinalIgnoreCase) &&
            !IPAddress.TryParse(host.Trim('[', ']'), out _);

        /// <summary>
        /// Returns the first non-loopback IPv4 address of an active interface, preferring interfaces with a
        /// gateway.
        /// </summary>
        private static string? GetInternalIpAddress()
        {
            try
            {
                var connected = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up &&
                                  nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                                  nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .Select(nic => nic.GetIPProperties())
                    .ToList();

                var withGateway = connected.Where(properties =>
                    properties.GatewayAddresses.Any(gateway => gateway.Address is not null &&
                                                               !gateway.Address.Equals(IPAddress.Any)));

                // Routed interfaces are listed first, and then every interface again as a
                // fallback. The duplicates are harmless because only the first IPv4 match is
                // taken.
                return withGateway.Concat(connected)
                    .SelectMany(properties => properties.UnicastAddresses)
                    .Select(unicast => unicast.Address)
                    .FirstOrDefault(address => address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))?
                    .ToString();
            }
            catch
            {
                return null;
            }
        }
    }
}
