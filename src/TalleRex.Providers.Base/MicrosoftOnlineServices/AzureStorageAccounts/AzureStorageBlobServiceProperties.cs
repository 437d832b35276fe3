namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// The blob service (blobServices/default) of a storage account; its Properties hold the data
/// protection settings (soft delete, versioning).
/// </summary>
public class AzureStorageBlobServiceProperties
{
    public string Id { get; set; }
    public string Name { get; set; }
    public BlobServiceProperties Properties { get; set; }

    public class BlobServiceProperties
    {
        public DeleteRetentionPolicy DeleteRetentionPolicy { get; set; }
        public DeleteRetentionPolicy ContainerDeleteRetentionPolicy { get; set; }
        public bool? IsVersioningEnabled { get; set; }
    }

    public class DeleteRetentionPolicy
    {
        public bool Enabled { get; set; }
        public int? Days { get; set; }
    }
}
