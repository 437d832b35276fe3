namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// A file kept in an Azure storage container (e.g. a PST archive): its URL, name, size in bytes
/// and last change.
/// </summary>
public class FileProperties
{
    public string Url { get; set; }
    public string Name { get; set; }
    public long Size { get; set; }
    public DateTimeOffset LastModified { get; set; }
}
