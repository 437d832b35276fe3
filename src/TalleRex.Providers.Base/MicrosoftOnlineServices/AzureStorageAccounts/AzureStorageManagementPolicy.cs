namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// The lifecycle management policy (managementPolicies/default) of a storage account; its rules
/// move or delete blobs by age.
/// </summary>
public class AzureStorageManagementPolicy
{
    public string Id { get; set; }
    public string Name { get; set; }
    public ManagementPolicyProperties Properties { get; set; }

    public class ManagementPolicyProperties
    {
        public ManagementPolicySchema Policy { get; set; }
    }

    public class ManagementPolicySchema
    {
        public AzureStorageLifecycleRule[] Rules { get; set; }
    }
}
