/*
 * Forwards Azure queries, and one storage-account creation, to a remote service, using one POST
 * endpoint per operation. Each method builds its URI from a relative "MicrosoftOnlineServices/..."
 * path through EnviromentHelper.GetUri. It posts a body with the inherited SendPostRequestAsync,
 * then either returns the reply's Data or throws, depending on IsSuccess. Most operations come as
 * a blocking method plus an Async twin with the same path and body; the blocking form runs the
 * same call through AsyncHelpers.RunSync. The methods keep no state of their own here, so each can
 * be called alone and in any order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Posts the settings object itself as the whole body, not wrapped in a named property, and
        /// returns the backup vault items the service sends back.
        /// </summary>
        public async Task<AzureBackupVaultItem[]> GetBackupVaultsAsync(OrganizationO365Settings o365Settings)
        {
            // The second type argument is object because the body is passed untyped; the first
            // type argument fixes the type that the reply's Data is read as.
            ApiResponse<AzureBackupVaultItem[]> response = await SendPostRequestAsync<AzureBackupVaultItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetBackupVaults"), o365Settings);
            // A failed reply never yields partial data: the exception built from the response goes
            // to the caller, and with await it surfaces when the returned task is awaited.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            // Data is handed back as the response holds it, with no further checks in this method.
            return response.Data;
        }

        /// <summary>
        /// Blocking twin of GetBackupVaultConfigAsync; both must keep the same path and body shape,
        /// or the two entry points would send the server different requests.
        /// </summary>
        public AzureBackupVaultConfig GetBackupVaultConfig(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            // RunSync holds the calling thread until the posted task completes, so the IsSuccess
            // check below always sees a finished response.
            ApiResponse<AzureBackupVaultConfig> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureBackupVaultConfig, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetBackupVaultConfig"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        vaultName = vaultName
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The vault is picked by resource group name plus vault name, both posted as given; this
        /// method checks neither for null or empty, so such input is left to the server's reply.
        /// </summary>
        public async Task<AzureBackupVaultConfig> GetBackupVaultConfigAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            // Three values travel in one anonymous object whose property names make up the body,
            // so renaming a property changes what the endpoint receives even though the C#
            // signature stays the same.
            ApiResponse<AzureBackupVaultConfig> response = await SendPostRequestAsync<AzureBackupVaultConfig, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetBackupVaultConfig"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        vaultName = vaultName
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// With a single settings argument the body is the settings object alone, as in
        /// GetBackupVaultsAsync; adding a parameter here would mean wrapping the values in an
        /// anonymous object, which changes the body's shape.
        /// </summary>
        public AzureResourceLockItem[] GetResourceLocks(OrganizationO365Settings o365Settings)
        {
            // Same blocking pattern as GetBackupVaultConfig: the lambda defers the post until
            // RunSync starts and waits for it.
            ApiResponse<AzureResourceLockItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureResourceLockItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetResourceLocks"), o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async form of GetResourceLocks, posting to the same path with the same bare settings
        /// body.
        /// </summary>
        public async Task<AzureResourceLockItem[]> GetResourceLocksAsync(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureResourceLockItem[]> response = await SendPostRequestAsync<AzureResourceLockItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetResourceLocks"), o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Lists key vaults for the organisation described by the settings; like every method here,
        /// it throws instead of returning a value when IsSuccess is false.
        /// </summary>
        public AzureKeyVaultItem[] GetKeyVaults(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureKeyVaultItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureKeyVaultItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetKeyVaults"), o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetKeyVaults; the path strings of the two must stay identical.
        /// </summary>
        public async Task<AzureKeyVaultItem[]> GetKeyVaultsAsync(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureKeyVaultItem[]> response = await SendPostRequestAsync<AzureKeyVaultItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetKeyVaults"), o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Posts the same three-property body as the backup vault config call, so one vault is
        /// named by resource group and vault name and only its secrets' metadata is requested.
        /// </summary>
        public AzureKeyVaultObjectItem[] GetKeyVaultSecretsMetadata(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            ApiResponse<AzureKeyVaultObjectItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureKeyVaultObjectItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetKeyVaultSecretsMetadata"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        vaultName = vaultName
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }


        /// <summary>
        /// Async twin of GetKeyVaultSecretsMetadata with the same path and body.
        /// </summary>
        public async Task<AzureKeyVaultObjectItem[]> GetKeyVaultSecretsMetadataAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            ApiResponse<AzureKeyVaultObjectItem[]> response = await SendPostRequestAsync<AzureKeyVaultObjectItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetKeyVaultSecretsMetadata"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        vaultName = vaultName
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Same body and return type as the secrets call, posted to a different path; the path
        /// string is the only thing telling keys from secrets, so the two must not be swapped when
        /// editing.
        /// </summary>
        public AzureKeyVaultObjectItem[] GetKeyVaultKeysMetadata(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            ApiResponse<AzureKeyVaultObjectItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureKeyVaultObjectItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetKeyVaultKeysMetadata"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        vaultName = vaultName
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetKeyVaultKeysMetadata, differing from GetKeyVaultSecretsMetadataAsync
        /// only in the path segment.
        /// </summary>
        public async Task<AzureKeyVaultObjectItem[]> GetKeyVaultKeysMetadataAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
        {
            ApiResponse<AzureKeyVaultObjectItem[]> response = await SendPostRequestAsync<AzureKeyVaultObjectItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetKeyVaultKeysMetadata"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        vaultName = vaultName
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Posts the bare settings object and returns the certificate items from Data.
        /// </summary>
        public AzureAppServiceCertificateItem[] GetAppServiceCertificates(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureAppServiceCertificateItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureAppServiceCertificateItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppServiceCertificates"), o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetAppServiceCertificates with the same path and body.
        /// </summary>
        public async Task<AzureAppServiceCertificateItem[]> GetAppServiceCertificatesAsync(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureAppServiceCertificateItem[]> response = await SendPostRequestAsync<AzureAppServiceCertificateItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppServiceCertificates"), o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Lists app services for the organisation; the site names in the result are what
        /// GetAppServiceBackups expects as siteName.
        /// </summary>
        public AzureAppServiceItem[] GetAppServices(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureAppServiceItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureAppServiceItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppServices"), o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetAppServices with the same path and body.
        /// </summary>
        public async Task<AzureAppServiceItem[]> GetAppServicesAsync(OrganizationO365Settings o365Settings)
        {
            ApiResponse<AzureAppServiceItem[]> response = await SendPostRequestAsync<AzureAppServiceItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppServices"), o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The third body property is siteName rather than vaultName, so although the shape matches
        /// the vault calls, the endpoint reads a different field.
        /// </summary>
        public AzureAppServiceBackupItem[] GetAppServiceBackups(OrganizationO365Settings o365Settings, string resourceGroupName, string siteName)
        {
            // Blocks through RunSync just like the other synchronous methods, so calling this from
            // a thread that must stay responsive holds that thread until the reply arrives.
            ApiResponse<AzureAppServiceBackupItem[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureAppServiceBackupItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppServiceBackups"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        siteName = siteName
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetAppServiceBackups; the anonymous object must keep siteName so both
        /// forms send the same body.
        /// </summary>
        public async Task<AzureAppServiceBackupItem[]> GetAppServiceBackupsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string siteName)
        {
            ApiResponse<AzureAppServiceBackupItem[]> response = await SendPostRequestAsync<AzureAppServiceBackupItem[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAppServiceBackups"),
                    new
                    {
                        o365Settings = o365Settings,
                        resourceGroupName = resourceGroupName,
                        siteName = siteName
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Sends the candidate name next to the settings and returns the service's availability
        /// result; the name is posted unchanged, with no length or character checks here.
        /// </summary>
        public StorageAccountNameAvailability StorageAccountNameAvailability(OrganizationO365Settings o365Settings, string name)
        {
            // The body carries two properties, o365Settings and name, unlike the bare settings
            // body of the single-argument calls.
            ApiResponse<StorageAccountNameAvailability> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<StorageAccountNameAvailability, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/StorageAccountNameAvailability"),
                    new
                    {
                        o365Settings = o365Settings,
                        name = name
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of the availability check with the same path and two-property body.
        /// </summary>
        public async Task<StorageAccountNameAvailability> StorageAccountNameAvailabilityAsync(OrganizationO365Settings o365Settings, string name)
        {
            ApiResponse<StorageAccountNameAvailability> response = await SendPostRequestAsync<StorageAccountNameAvailability, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/StorageAccountNameAvailability"),
                    new
                    {
                        o365Settings = o365Settings,
                        name = name
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// The only call in this file that asks the service to create something: the request object
        /// rides inside the body under the property name request, next to the settings.
        /// </summary>
        public AzureStorageAccountsItem CreateStorageAccount(OrganizationO365Settings o365Settings, CreateStorageAccountRequest request)
        {
            // Nothing here retries; when an exception is thrown, the caller learns only that the
            // reply was not a success, not whether the account was created.
            ApiResponse<AzureStorageAccountsItem> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AzureStorageAccountsItem, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateStorageAccount"),
                    new
                    {
                        o365Settings = o365Settings,
                        request = request
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of CreateStorageAccount, posting the same path and body.
        /// </summary>
        public async Task<AzureStorageAccountsItem> CreateStorageAccountAsync(OrganizationO365Settings o365Settings, CreateStorageAccountRequest request)
        {
            ApiResponse<AzureStorageAccountsItem> response = await SendPostRequestAsync<AzureStorageAccountsItem, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateStorageAccount"),
                    new
                    {
                        o365Settings = o365Settings,
                        request = request
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Settings travel under the property name settings, not o365Settings as in every other
        /// body here, so this endpoint receives the field under a different name.
        /// </summary>
        public string GetO365UserAzureObjectId(OrganizationO365Settings settings, string userPrincipalName)
        {
            // Data here is the object id string as the service returned it.
            ApiResponse<string> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<string, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365UserAzureObjectId"),
                    new
                    {
                        settings = settings,
                        userPrincipalName = userPrincipalName
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetO365UserAzureObjectId; it must keep the settings property name to match
        /// the blocking form.
        /// </summary>
        public async Task<string> GetO365UserAzureObjectIdAsync(OrganizationO365Settings settings, string userPrincipalName)
        {
            ApiResponse<string> response = await SendPostRequestAsync<string, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365UserAzureObjectId"),
                    new
                    {
                        settings = settings,
                        userPrincipalName = userPrincipalName
                    });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Takes no settings object: only the tenant id and storage account id strings are posted,
        /// so the caller supplies both directly.
        /// </summary>
        public FileProperties[] GetPstArchivesProperties(string tenantId, string storageAccountId)
        {
            ApiResponse<FileProperties[]> response = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<FileProperties[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstArchivesProperties"),
                    new
                    {
                        tenantId = tenantId,
                        storageAccountId = storageAccountId
                    }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }

        /// <summary>
        /// Async twin of GetPstArchivesProperties with the same path and two-string body.
        /// </summary>
        public async Task<FileProperties[]> GetPstArchivesPropertiesAsync(string tenantId, string storageAccountId)
        {
            ApiResponse<FileProperties[]> response = await SendPostRequestAsync<FileProperties[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstArchivesProperties"),
                    new
                    {
                        tenantId = tenantId,
                        storageAccountId = storageAccountId
                    });
            // As in every method here, the error check follows the await, so the exception is
            // raised only after the reply has fully arrived.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }

            return response.Data;
        }
    }
}
