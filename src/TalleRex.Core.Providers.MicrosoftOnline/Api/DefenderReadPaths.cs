using System;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// The reads DefenderSecurityReadClient may send. A path must be relative (no scheme, no leading
    /// '/', no ".." segment); a Graph read must lie under Graph's security namespace ("security/..."),
    /// a Defender for Endpoint read under one of that API's read collections (e.g. "machines",
    /// "alerts?$top=10").
    /// </summary>
    public static class DefenderReadPaths
    {
        private static readonly string[] EndpointCollections =
        {
            "alerts", "machines", "machineactions", "investigations", "indicators", "vulnerabilities",
            "recommendations", "software", "files", "ips", "domains", "exposureScore", "configurationScore"
        };

        public static bool IsAllowedGraphPath(string relativePath) =>
            string.Equals(FirstSegment(relativePath), "security", StringComparison.OrdinalIgnoreCase);

        public static bool IsAllowedEndpointPath(string relativePath) =>
            EndpointCollections.Contains(FirstSegment(relativePath), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The first path segment of a relative path, or null when the path is empty or not relative.
        /// </summary>
        private static string FirstSegment(string relativePath)
        {
            if (string.IsNullOrWhiteSpace(relativePath) || relativePath.StartsWith('/') || relativePath.Contains("://")) return null;

            var path = relativePath.Split('?', '#')[0];
            if (path.Split('/').Any(s => s == "..")) return null;

            return path.Split('/')[0];
        }
    }
}
