using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.Web;

using Configuration = TalleRex.Base.Configuration;

namespace TalleRex.Base.OS
{
    /// <summary>
    /// A class containing static methods to get information about the current server environment.
    /// </summary>
    public static class Server
    {
        /// <summary>
        /// These masks are combined in AvailableBindings: the framework mask, then the Net40 mask,
        /// then the configured disabled and available bindings. AllBindings also stands in when no
        /// available bindings are configured.
        /// </summary>
        private const int NetFXBindings = 10485757;
        private const int NetCoreBindings = 8388860;
        private const int Net40BindingsMask = -7866371;
        private const int AllBindings = 16777215;

        private static ServerTypes type;
        /// <summary>
        /// Gets a value indicating the type of the current server application.
        /// </summary>
        public static ServerTypes Type
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                // After the first read this is never Unknown again, because an unrecognised scan
                // becomes CombinedFull. So the scan runs once, and assemblies loaded after that
                // first read never change the result.
                if (type == ServerTypes.Unknown)
                {
                    foreach (string name in AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name))
                    {
                        if (name == "TalleRex.Server")
                        {
                            type |= ServerTypes.Server;
                        }

                        if (name == "TalleRex.EnterpriseServer")
                        {
                            type |= ServerTypes.ServerEnterprise;
                        }

                        if (name == "TalleRex.WebPortal")
                        {
                            type |= ServerTypes.Portal;
                        }

                        if (name == "TalleRex.WebDavPortal")
                        {
                            type |= ServerTypes.WebDav;
                        }

                        if (name == "TalleRex.Server.Tests")
                        {
                            type |= ServerTypes.Tests;
                        }

                        if (name == "TalleRexSetup" || name == "TalleRex.Installer")
                        {
                            type |= ServerTypes.Setup;
                        }
                    }

                    // If server type is not recognized, assume it to be one of full distributions
                    if (type == ServerTypes.Unknown)
                    {
                        type = ServerTypes.CombinedFull;
                    }

                    // Any value other than these exact single roles gets Combined added. That
                    // covers several roles together and WebDav on its own.
                    if (type != ServerTypes.CombinedFull
                        && type != ServerTypes.Server
                        && type != ServerTypes.ServerEnterprise
                        && type != ServerTypes.Portal
                        && type != ServerTypes.Tests
                        && type != ServerTypes.Setup)
                    {
                        type |= ServerTypes.Combined;
                    }
                }

                return type;
            }
        }

        /// <summary>
        /// The flag indicating whether this application is running as TalleRex server
        /// </summary>
        public static bool IsServer
        {
            get
            {
                return (Type & ServerTypes.Server) != 0;
            }
        }
        /// <summary>
        /// The flag indicating whether this application is running as TalleRex Enterprise server
        /// </summary>
        public static bool IsEnterpriseServer
        {
            get
            {
                return (Type & ServerTypes.ServerEnterprise) != 0;
            }
        }
        /// <summary>
        /// The flag indicating whether this application is running as TalleRex web portal
        /// </summary>
        public static bool IsPortal
        {
            get
            {
                return (Type & ServerTypes.Portal) != 0;
            }
        }
        /// <summary>
        /// The flag indicating whether this application is running as TalleRex WebDav portal.
        /// </summary>
        public static bool IsWebDav
        {
            get
            {
                return (Type & ServerTypes.WebDav) != 0;
            }
        }
        /// <summary>
        /// The flag indicating whether this application is running as TalleRex Tests assembly
        /// </summary>
        public static bool IsTests
        {
            get
            {
                return (Type & ServerTypes.Tests) != 0;
            }
        }
        /// <summary>
        /// The flag indicating whether this application is running as neither TalleRex web portal, nor TalleRex server, nor TalleRex Tests
        /// </summary>
        public static bool IsOther
        {
            get
            {
                return (Type & ServerTypes.Other) != 0;
            }
        }
        /// <summary>
        /// The flag indicating whether this application is running as TalleRex that contains both TalleRex server and portal
        /// </summary>
        public static bool IsCombined
        {
            get
            {
                return (Type & ServerTypes.Combined) != 0;
            }
        }

        /// <summary>
        /// Gets the TalleRex version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public static Version Version => new Version(Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>().Version);

        public static string ShortVersion => Regex.Replace(Version.ToString(), @"(\.0)+$", string.Empty);

        /// <summary>
        /// Formats a stored version (such as a package <c>Version</c> or a metadata <c>ServerVersion</c>) for
        /// display by dropping a redundant trailing <c>.0</c> revision component, so <c>8.0.0.0</c>
        /// is shown as <c>8.0.0</c>. Values that do not parse, or that already carry a non-zero
        /// revision, are returned unchanged.
        /// </summary>
        /// <remarks>
        /// This is display-only: it must never be applied when persisting or comparing versions,
        /// which always use the exact full value.
        /// </remarks>
        /// <param name="version">The version to format; may be <c>null</c>.</param>
        /// <returns>The formatted version, or the input unchanged when it cannot be parsed.</returns>
        public static string ToShortVersion(string version)
        {
            if (version != null && Version.TryParse(version, out Version parsed) && parsed.Revision == 0)
            {
                return parsed.ToString(3);
            }

            return version;
        }

        /// <summary>
        /// Reads the entry assembly's file on disk each time it is called, so it needs a readable
        /// Location.
        /// </summary>
        public static DateTime BuildDate => Assembly.GetEntryAssembly().GetLinkerTime();

        /// <summary>
        /// Gets the bindings supported in the current framework version, narrowed by the configured
        /// available and disabled bindings.
        /// </summary>
        /// <value>
        /// The bindings supported in the current framework version and configuration.
        /// </value>
        public static Bindings AvailableBindings =>
            (Bindings)((Runtime.IsNetFX ? NetFXBindings : NetCoreBindings)
                & (Runtime.IsNet40 ? Net40BindingsMask : AllBindings)
                & ~(int)Configuration.Settings.Server.DisabledBindings)
            & (Configuration.Settings.Server.AvailableBindings == 0 ? (Bindings)AllBindings : Configuration.Settings.Server.AvailableBindings);
        /// <summary>
        /// Gets the name of the current <see cref="Type"/> of the application.
        /// </summary>
        public static string DisplayName => Type.DisplayName();
        /// <summary>
        /// Gets the shorter name of the current <see cref="Type"/> of the application.
        /// </summary>
        public static string Name => Type.Name();

        /// <summary>
        /// Gets the server software type.
        /// </summary>
        public static HttpServers Host => HttpServers.Kestrel;

        /// <summary>
        /// Gets the server software version.
        /// </summary>
        public static Version HostVersion => new Version(1, 0);
        /// <summary>
        /// Gets the HTTP protocol version.
        /// </summary>
        public static Version HttpVersion => new Version(1, 1);

        /// <summary>
        /// Gets the time when the assembly has been built.
        /// </summary>
        /// <param name="assembly">The assembly for which to get linker time.</param> 
        /// <param name="target">The target time zone of the build date and time.</param> 
        /// <returns>
        /// The time when the assembly has been built.
        /// </returns>
        /// <remarks>
        /// It parses a special linker timestamp in the assembly header that represents build date and time.
        /// </remarks>  
        private static DateTime GetLinkerTime(this Assembly assembly, TimeZoneInfo target = null)
        {
            // Follows the PE layout. The DOS header holds the PE header's offset at byte 60. The
            // link timestamp sits 8 bytes past that, after the 4-byte signature and two 2-byte
            // fields.
            string filePath = assembly.Location;
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            // Both reads must land inside these 2048 bytes. ReadExactly throws on a shorter file,
            // and BitConverter throws if the header offset points past the buffer.
            var buffer = new byte[2048];

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                stream.ReadExactly(buffer, 0, 2048);
            }

            int offset = BitConverter.ToInt32(buffer, c_PeHeaderOffset);
            // This is a signed 32-bit count of seconds since the Unix epoch in UTC. For example,
            // 86400 gives one day after the epoch.
            int secondsSince1970 = BitConverter.ToInt32(buffer, offset + c_LinkerTimestampOffset);
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            DateTime linkTimeUtc = epoch.AddSeconds(secondsSince1970);

            // With no target zone the result is in the server's local zone, so the same file can
            // show different values on different hosts.
            TimeZoneInfo tz = target ?? TimeZoneInfo.Local;
            DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);

            return localTime;
        }
    }
}
