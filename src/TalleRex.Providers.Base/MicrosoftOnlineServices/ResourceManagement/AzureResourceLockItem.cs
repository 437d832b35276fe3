namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;

/// <summary>
/// A management lock; Id is the lock's resource path, which names the locked scope.
/// </summary>
public class AzureResourceLockItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public AzureResourceLockProperties Properties { get; set; }

    public class AzureResourceLockProperties
    {
        /// <summary>"CanNotDelete" or "ReadOnly".</summary>
        public string Level { get; set; }
        public string Notes { get; set; }
    }
}
