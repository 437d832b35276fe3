using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using NodaTime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Azure.Identity;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Wraps one storage account's blob endpoint; every container and blob name passed in is
    /// resolved against that account.
    /// </summary>
    public class AzureBlobStorageApiClient
    {
        private readonly BlobServiceClient _serviceClient;
        private readonly string            _uriString;

        #region Constructor

        /// <summary>
        /// Signs in as an app registration in the given tenant, so blob access depends on the roles
        /// that app holds on the account.
        /// </summary>
        public AzureBlobStorageApiClient(AzureBlobClientOptions azureBlobClientOptions)
        {
            if (azureBlobClientOptions is null)
                throw new ArgumentNullException(nameof(azureBlobClientOptions));

            _uriString = $"https://{azureBlobClientOptions.StorageAccountName}.blob.core.windows.net";
            var blobUri = new Uri(_uriString);

            var creds = new ClientSecretCredential(azureBlobClientOptions.TenantId,
                                                   azureBlobClientOptions.TenantAppClientId,
                                                   azureBlobClientOptions.TenantAppClientSecret);

            _serviceClient = new BlobServiceClient(blobUri, creds);
        }

        /// <summary>
        /// Authenticates with the account's shared key; GetFileSasUri needs a key-based client to
        /// sign links without extra calls.
        /// </summary>
        public AzureBlobStorageApiClient(string accountName,
                                         string key)
        {
            _uriString = $"https://{accountName}.blob.core.windows.net";
            var blobUri = new Uri(_uriString);

            var storageSharedKeyCredential = new StorageSharedKeyCredential(accountName, key);
            _serviceClient = new BlobServiceClient(blobUri, storageSharedKeyCredential);
        }
        #endregion

        public async Task<FileProperties[]> GetFilesProperties(string containerName)
        {
            var blobContainer = _serviceClient.GetBlobContainerClient(containerName);
            var azureFiles = new List<FileProperties>();

            // Paging is handled by the async enumerator, so the whole container is listed before
            // anything is returned.
            await foreach (var azureBlobFile in blobContainer.GetBlobsAsync())
                azureFiles.Add(new FileProperties
                {
                    Url = $"{_uriString}/{containerName}/{azureBlobFile.Name}",
                    Name = azureBlobFile.Name,
                    Size = azureBlobFile.Properties.ContentLength.Value,
                    LastModified = azureBlobFile.Properties.LastModified.Value
                });

            return azureFiles.ToArray();
        }

        /// <summary>
        /// Buffers the entire blob in memory, so peak memory is at least the archive size plus the
        /// array copy made by ToArray.
        /// </summary>
        public async Task<byte[]> GetPstArchiveContent(string containerName,
                                                       string fileName)
        {
            // The reader owns the download stream and disposes it, so the connection is
            // released when the method ends.
            using var inputFileStream = new BinaryReader((await _serviceClient.GetBlobContainerClient(containerName).GetBlobClient(fileName)
                                                                        .DownloadAsync()).Value.Content);
            using var outputFileStream = new MemoryStream();
            const int bufferSize = 4096;
            int bytesRead;

            var buffer = new byte[bufferSize];
            while ((bytesRead = inputFileStream.Read(buffer, 0, buffer.Length)) != 0)
                outputFileStream.Write(buffer, 0, bytesRead);

            await outputFileStream.FlushAsync();

            return outputFileStream.ToArray();
        }


        /// <summary>
        /// Gives a read-only link to one blob that works from five minutes before until five
        /// minutes after the clock's current time.
        /// </summary>
        public Uri GetFileSasUri(string  containerName,
                                 string  fileName,
                                 IClock  clock)
        {
            if (clock is null)
                throw new ArgumentNullException(nameof(clock));

            var containerClient = _serviceClient.GetBlobContainerClient(containerName);
            var blobClient = containerClient.GetBlobClient(fileName);

            var builder = new BlobSasBuilder
            {
                BlobContainerName = containerName,
                BlobName = fileName,
                Resource = "b",
                StartsOn = clock.GetCurrentInstant().ToDateTimeOffset().AddMinutes(-5),
                ExpiresOn = clock.GetCurrentInstant().ToDateTimeOffset().AddMinutes(5)
            };
            builder.SetPermissions(BlobSasPermissions.Read);

            // Signing locally requires the client to hold a shared key credential; with the secret
            // credential the call throws.
            return blobClient.GenerateSasUri(builder);
        }
    }
}
