namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// A storage account to create: where (resource group, account name) and the body sent with the
/// PUT; a missing resource group is created in the body's location.
/// </summary>
public class CreateStorageAccountRequest
{
    public string ResourceGroupName { get; set; }
    public string AccountName { get; set; }
    public StorageAccountBody Body { get; set; }

    public class StorageAccountBody
    {
        public string Location { get; set; }
        public string Kind { get; set; }
        public StorageAccountSku Sku { get; set; }
    }

    public class StorageAccountSku
    {
        public string Name { get; set; }
    }
}
