/*
 * Gives access to one Azure storage account's Data Lake file systems using the tenant
 * application's client-secret credentials. DataLakeApiClientOptions carries the tenant,
 * application credentials and account name. The client turns these into a single
 * DataLakeServiceClient that both methods share. One method lists a container's paths with their
 * size and modification time; the other reads one file completely into a byte array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Azure.Identity;
using Azure.Storage.Files.DataLake;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{

    /// <summary>
    /// Values are set only through the constructor and cannot change afterwards, since the setters
    /// are private.
    /// </summary>
    public class DataLakeApiClientOptions
    {
        public DataLakeApiClientOptions(string tenantId, string tenantAppClientId, string tenantAppClientSecret, string storageAccountName)
        {
            TenantId = tenantId;
            TenantAppClientId = tenantAppClientId;
            TenantAppClientSecret = tenantAppClientSecret;
            StorageAccountName = storageAccountName;
        }

        public string TenantId { get; private set; }
        public string TenantAppClientId { get; private set; }

        public string TenantAppClientSecret { get; private set; }

        public string StorageAccountName { get; private set; }
    }

    public class DataLakeApiClient
    {

        private readonly DataLakeServiceClient _serviceClient;
        public DataLakeApiClient(DataLakeApiClientOptions dataLakeApiClientOptions)
        {
            Uri datalakeUri = new Uri("https://" + dataLakeApiClientOptions.StorageAccountName + ".blob.core.windows.net");

            var creds = new ClientSecretCredential(dataLakeApiClientOptions.TenantId, dataLakeApiClientOptions.TenantAppClientId,
                dataLakeApiClientOptions.TenantAppClientSecret);
            _serviceClient = new DataLakeServiceClient(datalakeUri, creds);
        }


        public async Task<FileProperties[]> GetFilesProperties(string containerName)
        {
            var filesystem = _serviceClient.GetFileSystemClient(containerName);
            var result = new List<FileProperties>();
            // Each path returned by the listing costs one extra properties request, so listing N
            // paths makes at least N + 1 calls.
            await foreach (var pathItem in filesystem.GetPathsAsync())
            {
                var file = filesystem.GetFileClient(pathItem.Name);
                var fileProperties = await file.GetPropertiesAsync();
                // Url is the URL-decoded form of the file's original URI string.
                result.Add(new FileProperties() { Url = HttpUtility.UrlDecode(file.Uri.OriginalString), Name = file.Name, Size = fileProperties.Value.ContentLength, LastModified = fileProperties.Value.LastModified });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Loads the whole file into memory, so its size is limited by available memory.
        /// </summary>
        public async Task<byte[]> GetPstArchiveContent(string containerName, string fileName)
        {
            var filesystem = _serviceClient.GetFileSystemClient(containerName);
            var file = filesystem.GetFileClient(fileName);
            // The content stream, reader and buffer stream are all disposed when the method
            // returns, after ToArray has copied the data.
            using var content = (await file.ReadAsync()).Value.Content;
            using var br = new BinaryReader(content);
            using var inputFileStream = new MemoryStream();
            {
                // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
                var buffer = new byte[4096];
                int read;
                while ((read = br.Read(buffer, 0, buffer.Length)) != 0)
                {
                    inputFileStream.Write(buffer, 0, read);
                }

                await inputFileStream.FlushAsync();
            }

            return inputFileStream.ToArray();
        }
    }
}
