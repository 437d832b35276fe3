/*
 * Indexing settings whose defaults are indexing and auto-sync off, a 24-hour sync interval, a 50
 * MB file size cap and an empty index name.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

public class DocumentIndexingPolicyUi : PolicyUiBase
{
    public bool DocumentIndexingEnabled { get; set; }

    public bool AutoSyncEnabled { get; set; }

    public int SyncIntervalHours { get; set; } = 24;

    public int MaxFileSizeMb { get; set; } = 50;

    public string AzureSearchDocumentIndexName { get; set; } = string.Empty;
    public string UserType { get; set; }
}
