using System.Reflection;
using System.Runtime.InteropServices;
using TalleRex.Base.OS.Contracts;

namespace TalleRex.Base.OS
{
    /// <summary>
    /// The runtime and operating system the process runs on.
    /// </summary>
    public static class Runtime
    {
        private static ILocalOperatingSystem os;

        /// <summary>The local operating system, made on first use.</summary>
        public static ILocalOperatingSystem OS =>
            os ??= OperatingSystem.IsWindows() ? new WindowsOperatingSystem() : new UnixOperatingSystem();

        /// <summary>True on the .NET Framework.</summary>
        public static bool IsNetFX => RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework", StringComparison.Ordinal);

        /// <summary>True on .NET Framework 4.0 itself (4.5 and later report a build of 17000 or more).</summary>
        public static bool IsNet40 => IsNetFX && Environment.Version.Major == 4 && Environment.Version.Build == 30319 && Environment.Version.Revision < 17000;

        /// <summary>True on Mono.</summary>
        public static bool IsMono => Type.GetType("Mono.Runtime") != null;

        /// <summary>True on .NET (Core).</summary>
        public static bool IsNetCore => !IsNetFX && !IsMono;

        /// <summary>The runtime's own description, e.g. ".NET 10.0.1".</summary>
        public static string NetCoreVersion => RuntimeInformation.FrameworkDescription;

        /// <summary>The file version of the running application (its entry assembly).</summary>
        public static Version AppVersion
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                var fileVersion = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
                return Version.TryParse(fileVersion, out var version) ? version : assembly.GetName().Version;
            }
        }
    }
}
