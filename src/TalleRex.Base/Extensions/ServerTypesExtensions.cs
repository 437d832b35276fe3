using System.Linq;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Base.Extensions
{
    /// <summary>
    /// Names of the TalleRex applications in a <see cref="ServerTypes"/> value.
    /// </summary>
    public static class ServerTypesExtensions
    {
        private static readonly (ServerTypes Type, string Name, string DisplayName)[] Roles =
        [
            (ServerTypes.Server, "Server", "TalleRex Server"),
            (ServerTypes.ServerEnterprise, "EnterpriseServer", "TalleRex Enterprise Server"),
            (ServerTypes.Portal, "Portal", "TalleRex Portal"),
            (ServerTypes.WebDav, "WebDavPortal", "TalleRex WebDav Portal"),
            (ServerTypes.Tests, "Tests", "TalleRex Tests"),
            (ServerTypes.Setup, "Setup", "TalleRex Setup"),
            (ServerTypes.Other, "Other", "TalleRex")
        ];

        /// <summary>Short name: "Portal", or the roles joined by '+', e.g. "Server+Portal".</summary>
        public static string Name(this ServerTypes type) =>
            type == ServerTypes.CombinedFull ? "Combined"
            : JoinOr(type, r => r.Name, "+", "Unknown");

        /// <summary>Name for people: "TalleRex Portal", or the roles joined by " and ".</summary>
        public static string DisplayName(this ServerTypes type) =>
            type == ServerTypes.CombinedFull ? "TalleRex"
            : JoinOr(type, r => r.DisplayName, " and ", "Unknown TalleRex application");

        private static string JoinOr(ServerTypes type, System.Func<(ServerTypes Type, string Name, string DisplayName), string> name, string separator, string none)
        {
            var names = Roles.Where(r => (type & r.Type) != 0).Select(name).ToArray();
            return names.Length == 0 ? none : string.Join(separator, names);
        }
    }
}
