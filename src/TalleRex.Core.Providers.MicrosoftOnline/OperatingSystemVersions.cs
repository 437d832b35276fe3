using System.Globalization;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    /// <summary>
    /// The Windows version table shipped with the provider (Data/OperatingSystemVersions.csv): for each platform
    /// the builds released and the date their servicing ends. It resolves a device's build and says whether
    /// the build is outdated.
    /// </summary>
    public class OperatingSystemVersions
    {
        /// <summary>The tag a device carries while its OS build is outdated.</summary>
        public const string OutdatedOperatingSystemMachineTag = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DefenderMachineDetail.OutdatedOperatingSystemMachineTag;

        public const string FileName = "OperatingSystemVersions.csv";

        public IReadOnlyList<OperatingSystemVersion> Versions { get; }

        public OperatingSystemVersions(IEnumerable<OperatingSystemVersion> versions)
        {
            Versions = versions.ToList();
        }

        /// <summary>
        /// Reads the table: one "Platform,Build,Release,EndOfServicing" row a line (yyyy-MM-dd; empty while
        /// still serviced); lines starting with # and the header are skipped.
        /// </summary>
        public static OperatingSystemVersions Parse(string text)
        {
            var rows = new List<OperatingSystemVersion>();
            foreach (var raw in (text ?? string.Empty).Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith('#')) continue;
                var cells = line.Split(',').Select(c => c.Trim()).ToArray();
                if (cells.Length < 2 || !long.TryParse(cells[1], NumberStyles.None, CultureInfo.InvariantCulture, out var build)) continue;

                DateTime? end = cells.Length > 3 && DateTime.TryParseExact(cells[3], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
                rows.Add(new OperatingSystemVersion(cells[0], build, cells.Length > 2 ? cells[2] : null, end));
            }
            return new OperatingSystemVersions(rows);
        }

        /// <summary>
        /// The build number of a platform's build text ("22631", "10.0.22631.4317"), when the table lists that
        /// build for the platform; null otherwise.
        /// </summary>
        public static long? ResolveOsBuildId(OperatingSystemVersions table, string platform, string osBuild)
        {
            if (table == null || string.IsNullOrWhiteSpace(osBuild)) return null;

            var parts = osBuild.Trim().Split('.');
            var text = parts.Length >= 3 ? parts[2] : parts[0];
            if (!long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var build)) return null;

            return table.Find(platform, build) != null ? build : null;
        }

        /// <summary>
        /// Whether a platform's build is outdated on the given day: its servicing has ended, or it is older than
        /// every build the table lists for the platform. A platform the table doesn't know, or no build, is not judged.
        /// </summary>
        public bool IsOutdated(string platform, long? buildId, DateTime today)
        {
            if (buildId == null) return false;
            var rows = Versions.Where(v => string.Equals(v.Platform, platform, StringComparison.OrdinalIgnoreCase)).ToList();
            if (rows.Count == 0) return false;

            var row = rows.FirstOrDefault(v => v.Build == buildId);
            if (row == null) return buildId < rows.Min(v => v.Build);
            return row.EndOfServicing != null && row.EndOfServicing.Value.Date < today.Date;
        }

        private OperatingSystemVersion Find(string platform, long build) =>
            Versions.FirstOrDefault(v => v.Build == build && string.Equals(v.Platform, platform, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>A released build of a platform and the day its servicing ends (null while still serviced).</summary>
    public record OperatingSystemVersion(string Platform, long Build, string Release, DateTime? EndOfServicing);
}
