/*
 * Starts Microsoft Graph billing exports for the partner, reads their operation status, and
 * downloads the resulting gzip files. The methods chain by their types. Each export method posts
 * through the inherited RestApiClient and returns the Location URL of the started operation.
 * GetOperationStatus reads that URL and copies any Retry-After header into the result.
 * DownloadBlobs takes a Manifest listing the produced blobs and reaches them with a Data Lake
 * directory client authorised by the manifest's SAS token. It then returns each blob decompressed
 * in memory.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Azure.Storage.Files.DataLake;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Partner Center rest api client for Billing V2
    /// </summary>
    /// <remarks>
    /// Reference: https://docs.microsoft.com/en-us/partner-center/developer/billing-2-0-concepts
    /// </remarks>
    public class PartnerCenterRestApiClientBillingV2 : GraphRestApiClientBase
    {
        /// <summary>
        /// The base receives partnerId for two of its parameters.
        /// </summary>
        public PartnerCenterRestApiClientBillingV2(string applicationName, string partnerId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) :
            base(applicationName, partnerId, partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, false, false)
        {
        }

        /// <summary>
        /// Starts the production of the consumption report
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        /// <remarks>
        /// reference: https://docs.microsoft.com/en-us/uhf/partner-center/developer/consumption-api#post-v1reportspartnersbillingusageunbilledexport
        /// </remarks>
        public async Task<string> GetConsumptionItemsOperationLocation(string currency, AzurePlanInvoicePeriod period)
        {
            // Current maps to "current", and every other period value maps to "last".
            var postData = new
            {
                currency,
                invoiceType = period == AzurePlanInvoicePeriod.Current ? "current" : "last"
            };
            var response = await RestApiClient.PostAsync(new Uri("https://graph.microsoft.com/v1.0/reports/partners/billing/usage/unbilled/export"), postData);
            // Yields the URL only when the status is 202 Accepted and a Location header is
            // present. Any other outcome, including a 200, returns null, so callers must check for
            // null before polling.
            return response.StatusCode == HttpStatusCode.Accepted && response.Headers.Contains("Location") ? response.Headers.GetValues("Location").FirstOrDefault() : null;
        }

        /// <summary>
        /// Starts the production of the billed items of specified invoice from specified invoice
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        /// <remarks>
        /// reference: https://docs.microsoft.com/en-us/uhf/partner-center/developer/consumption-api#post-v1reportspartnersbillingreconciliationbilledexport
        /// </remarks>
        public async Task<string> GetInvoiceItemsOperationLocation(string invoiceId)
        {
            // The "full" format is requested for the billed reconciliation export.
            var postData = new
            {
                invoiceId,
                format = "full"
            };
            var response = await RestApiClient.PostAsync(new Uri("https://graph.microsoft.com/v1.0/reports/partners/billing/reconciliation/billed/export"), postData);
            // Same rule as the unbilled export: null unless the response is 202 with a Location
            // header.
            return response.StatusCode == HttpStatusCode.Accepted && response.Headers.Contains("Location") ? response.Headers.GetValues("Location").FirstOrDefault() : null;
        }

        /// <summary>
        /// Gets the operation status
        /// </summary>
        /// <param name="operationLocation"></param>
        /// <returns></returns>
        /// <remarks>
        /// reference: https://docs.microsoft.com/en-us/uhf/partner-center/developer/consumption-api#get-v1reportspartnersbillingoperationshttts-bexternalspartneroperationsdetailbillingincrementalm10-31626078002-00-nfs-roote4terwdkgkohdspkxlzjj55donxfbohbdgbhb31bhigyefhrdeq0ybton4beyvapbo31n31td2qtxd2d2w5eh4qm3hj2Vknyjh4t2jdi5d2j4swu1zfo3ftn9iuxjgqydfb5fp5yxr-kn-wippld4avizrxkvb-wvfggyuyxhg-vqdhmpf11tqu3g1wm1-x6qdb1xvswbmezrucqfm
        /// </remarks>
        public async Task<OperationResult> GetOperationStatus(string operationLocation)
        {
            // operationLocation is the full URL returned by an export method, so it is used as
            // given.
            var (operationResult, responseHeaders) = await RestApiClient.GetWithHeadersAsync<OperationResult>(operationLocation);
            if (responseHeaders.Contains("Retry-After"))
            {
                var retryAfter = responseHeaders.GetValues("Retry-After").FirstOrDefault();
                // Retry-After is read as whole seconds, so "30" becomes 00:00:30. A value that is
                // not an integer makes int.Parse throw a FormatException. Without the header,
                // RetryAfter keeps its deserialised value.
                operationResult.RetryAfter = new TimeSpan(0, 0, int.Parse(retryAfter, CultureInfo.InvariantCulture));
            }

            return operationResult;
        }

        /// <summary>
        /// Download the data described by the given manifest
        /// </summary>
        /// <param name="manifest"></param>
        /// <returns></returns>
        public static Task<BillingBlobData[]> DownloadBlobs(Manifest manifest)
        {
            // The check sits outside the async method so that a null manifest throws at the call
            // itself rather than inside the returned task.
            if (manifest == null)
            {
                throw new ArgumentNullException(nameof(manifest));
            }

            return DownloadBlobsAsync(manifest);
        }


        /// <summary>
        /// async lets us reuse the client over all the download tasks
        /// </summary>
        /// <param name="manifest"></param>
        /// <returns></returns>
        private static async Task<BillingBlobData[]> DownloadBlobsAsync(Manifest manifest)
        {
            // The SAS token is appended after "?", so it is expected without a leading question
            // mark. One client serves every blob.
            var containerClient = new DataLakeDirectoryClient(new Uri(manifest.RootDirectory + "?" + manifest.SasToken));
            var result = new List<BillingBlobData>();
            // Blobs are fetched one after another, and each is fully buffered in memory.
            foreach (var blob in manifest.Blobs)
            {
                var fileClient = containerClient.GetFileClient(blob.Name);
                var fileDownloadInfo = await fileClient.ReadAsync();
                using var reader = new BinaryReader(fileDownloadInfo.Value.Content);
                using var inputFileStream = new MemoryStream();

                var buffer = new byte[4096];
                int count;
                // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
                while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
                {
                    inputFileStream.Write(buffer, 0, count);
                }

                await inputFileStream.FlushAsync();
                using var outputFileStream = new MemoryStream(); // Disposable
                // The rewind is required. Without it the GZipStream would start at the end of the
                // buffer and produce nothing.
                inputFileStream.Seek(0, SeekOrigin.Begin);
                // Disposing the GZipStream also disposes inputFileStream, because it is not opened
                // with leaveOpen.
                await using var decompressor = new GZipStream(inputFileStream, CompressionMode.Decompress);
                await decompressor.CopyToAsync(outputFileStream);
                // Changes the manifest's own blob entry: directory and last extension are dropped,
                // so "dir/part0.csv.gz" becomes "part0.csv". A later download with the same
                // manifest would request the shortened name.
                blob.Name = Path.GetFileNameWithoutExtension(blob.Name);

                // ToArray copies the decompressed bytes before the stream is disposed.
                result.Add(new BillingBlobData { BillingBlob = blob, FileData = outputFileStream.ToArray() });
            }

            // Results keep the manifest's blob order.
            return result.ToArray();
        }
    }
}
