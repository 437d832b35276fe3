using Azure;
using Azure.Storage.Blobs;

namespace TalleRex.Core.WebPortal.Server.Services.Settings
{
    /// <summary>
    /// Checks a blob storage connection string that a policy form sends (the AI reporting policy's) against a container
    /// before it is saved, as the Enterprise Server checks the stored one (TestStoredAiReportingBlobConnection).
    /// </summary>
    public class BlobConnectionTester : IScopedService
    {
        /// <summary>Null when the container answers with the connection string, else the reason.</summary>
        public async Task<string?> TestConnectionAsync(string connectionString, string containerName)
        {
            try
            {
                await new BlobContainerClient(connectionString, containerName).GetPropertiesAsync();
                return null;
            }
            catch (Exception ex) when (ex is RequestFailedException or AggregateException or FormatException or ArgumentException)
            {
                return $"The blob container could not be reached with this connection string: {ex.Message}";
            }
        }
    }
}
