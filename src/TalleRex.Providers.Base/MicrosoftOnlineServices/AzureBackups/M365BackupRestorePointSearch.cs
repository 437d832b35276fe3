using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Restore points found for a protected unit, or why the search failed.
/// </summary>
public class M365BackupRestorePointSearch
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public List<M365BackupRestorePoint> RestorePoints { get; set; } = new List<M365BackupRestorePoint>();
    public List<string> UnitsWithoutRestorePoints { get; set; } = new List<string>();
    public DateTime SearchStartDateTime { get; set; }
    public DateTime SearchEndDateTime { get; set; }
    public string Preference { get; set; }
    public string SearchResponseId { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
