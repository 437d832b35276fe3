/*
 * Wraps the Microsoft Graph beta Intune mobile-app endpoints. It lists, reads, creates, patches
 * and deletes apps, sets logos and assignments, and looks up a group id by display name. The
 * largest path uploads Win32 .intunewin content. UpdateAppContent parses the package into an
 * IntunewinFileInfo through GetIntumewinInfo, creates a content version and a file entry, and
 * uploads the encrypted file to Azure Blob Storage in blocks through UploadToBlob. It then commits
 * the file with the package's encryption data, points the app at the new version and sets its
 * display version. Between steps it polls Graph every 3 seconds with a bounded number of attempts,
 * and throws a plain Exception when a limit runs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Most requests go through the inherited RestApiClient, with GraphBetaUrl as the base of most
    /// paths. Only the blob upload uses a raw HttpClient from _httClientFactory.
    /// </summary>
    public class GraphRestApiClientIntune : GraphRestApiClientBase
    {
        /// <summary>
        /// Sent as the x-ms-version header on every blob block PUT and block-list PUT, which fixes
        /// the Blob Storage REST protocol version those requests use.
        /// </summary>
        private const string BlobStorageApiVersion = "2020-04-08";

        public GraphRestApiClientIntune(string applicationDisplayName, string partnerId, string tenantId, string tenantApplicationId, string tenantApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, tenantApplicationId, tenantApplicationSecret, refreshToken, httpClientFactory, true, false) { }

        public GraphRestApiClientIntune(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory) { }

        public async Task<IntuneAppsResponse> GetApps()
        {
            // No paging loop runs here, so only what the first response holds is returned.
            JToken result = await RestApiClient.GetAsync<JToken>("https://graph.microsoft.com/beta/deviceAppManagement/mobileApps");
            return result.ToObject<IntuneAppsResponse>();
        }

        public async Task<IntuneAppsResponse> GetApps(string oDataType)
        {
            // %27 is an encoded single quote, so the type name becomes a quoted literal inside
            // isof(). For example, oDataType X yields $filter=(isof('X')) once the server decodes
            // it.
            const string Path = "https://graph.microsoft.com/beta/deviceAppManagement/mobileApps?$filter=(isof(%27{0}%27))";
            JToken result = await RestApiClient.GetAsync<JToken>(Path.Replace("{0}", oDataType));
            return result.ToObject<IntuneAppsResponse>();
        }

        public async Task<IntuneAppApi> GetApp(Guid appId)
        {
            JToken result = await RestApiClient.GetAsync<JToken>($"{GraphBetaUrl}/deviceAppManagement/mobileApps/{appId}");
            return result.ToObject<IntuneAppApi>();
        }


        /// <summary>
        /// Creates the app record first, because the content upload needs its id. If
        /// UpdateAppContent throws, the half-created app is deleted best-effort, any delete failure
        /// is swallowed, and the original exception is rethrown.
        /// </summary>
        public async Task<Guid> CreateAppWin32(IntuneAppNewWinApp app, Stream intunewin)
        {
            JToken result = await RestApiClient.PostAsync<JToken>("https://graph.microsoft.com/beta/deviceAppManagement/mobileApps", app);
            // The new id is read from the POST response, so a missing or malformed id throws here,
            // before any upload starts.
            Guid id = Guid.Parse(result.Value<string>("id"));
            try
            {
                await UpdateAppContent(id, app.DisplayVersion, intunewin);
                return id;
            }
            catch
            {
                try
                {
                    await DeleteApp(id);
                }
                catch { }

                throw;
            }
        }

        public async Task<Guid> CreateAppMicrosoft365(IntuneAppNewMicrosoft365 app)
        {
            // Unlike CreateAppWin32, no content upload follows, so the id from the POST response
            // is returned directly.
            JToken result = await RestApiClient.PostAsync<JToken>("https://graph.microsoft.com/beta/deviceAppManagement/mobileApps", app);
            Guid id = Guid.Parse(result.Value<string>("id"));
            return id;
        }

        public async Task UpdateApp(Guid id, IntuneAppNewBase app)
        {
            await RestApiClient.PatchAsync<JToken>($"{GraphBetaUrl}/deviceAppManagement/mobileApps/{id}", app);
        }

        public async Task UpdateAppMicrosoft365(Guid id, IntuneAppUpdateMicrosoft365 app)
        {
            await RestApiClient.PatchAsync<JToken>($"{GraphBetaUrl}/deviceAppManagement/mobileApps/{id}", app);
        }

        public async Task DeleteApp(Guid id)
        {
            await RestApiClient.DeleteAsync<JToken>($"{GraphBetaUrl}/deviceAppManagement/mobileApps/{id}");
        }

        public async Task SetAppLogo(Guid appId, byte[] logoData)
        {
            // Only id is selected. The @odata.type annotation is read back if present, so the
            // PATCH payload names the app's concrete type; if it is absent, the payload carries a
            // null type.
            var getResult = await RestApiClient.GetAsync<JToken>($"{GraphBetaUrl}/deviceAppManagement/mobileApps/{appId}?$select=id");
            var odataType = getResult?["@odata.type"]?.ToString();

            var payload = new JObject
            {
                ["@odata.type"] = odataType,
            };

            // Null or empty logo data clears the icon by sending largeIcon as JSON null. Otherwise
            // the bytes go out as a PNG mimeContent, and Json.NET serializes the byte array as
            // base64.
            if (logoData != null && logoData.Length > 0)
            {
                var mimeContent = new MimeContent
                {
                    OdataType = "#microsoft.graph.mimeContent",
                    Type = "image/png",
                    Value = logoData
                };
                payload["largeIcon"] = JObject.FromObject(mimeContent);
            }
            else
            {
                payload["largeIcon"] = null;
            }

            await RestApiClient.PatchAsync<JToken>($"{GraphBetaUrl}/deviceAppManagement/mobileApps/{appId}", payload);
        }

        public async Task<AppAssignmentsResponse> GetAppAssignments(Guid id)
        {
            string path = $"{GraphBetaUrl}/deviceAppManagement/mobileApps/{id}/assignments";
            return await RestApiClient.GetAsync<AppAssignmentsResponse>(path);
        }

        public async Task SetAppAssignments(Guid id, AppAssignmentApi[] assignments)
        {
            string path = $"{GraphBetaUrl}/deviceAppManagement/mobileApps/{id}/assign";
            // The assign action expects the assignments wrapped as mobileAppAssignments, and the
            // anonymous object produces that JSON shape.
            await RestApiClient.PostAsync<JToken>(path, new { mobileAppAssignments = assignments });
        }

        public async Task<string> GetGroupIdByName(string name)
        {
            // Single quotes are doubled to escape them inside the OData string literal, then the
            // value is URL-escaped. For example, O'Brien becomes O''Brien and then O%27%27Brien. A
            // null name searches for an empty display name.
            var url = $"https://graph.microsoft.com/v1.0/groups?$filter=displayName eq '{Uri.EscapeDataString((name ?? string.Empty).Replace("'", "''"))}'&$select=id,displayName";
            var result = await RestApiClient.GetAsync<JToken>(url);

            // Returns null when nothing matches. When several groups share the name, the first one
            // returned wins.
            if (result["value"].Count() == 0)
            {
                return null;
            }

            return result["value"][0]["id"].ToString();
        }

        /// <summary>
        /// Order matters, because each step needs ids from the one before: first the version id,
        /// then the file id. The app must also be out of the processing publishing state before the
        /// content version is created and before the committed version is set. Any polling helper
        /// throws when its attempt budget runs out.
        /// </summary>
        public async Task UpdateAppContent(Guid id, string displayVersion, Stream intunewin)
        {
            await WaitForPublishingNotProcessing(id);

            var contentVersion = await CreateContentVersionWithRetry(id);
            string versionId = contentVersion["id"].ToString();

            // Parsing extracts the package to a temp folder. From here on, info holds that
            // folder's path, and the finally block disposes it whether the upload succeeds or
            // throws.
            var info = GetIntumewinInfo(intunewin);
            try
            {
                const string UpdateVersionPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions/{2}/files";
                string path = string.Format(UpdateVersionPath, GraphBetaUrl, id, versionId);

                // size is the unencrypted size from Detection.xml, while sizeEncrypted is the
                // length of the encrypted file that is actually uploaded. manifest is sent as JSON
                // null.
                var data = new Dictionary<string, object>
                {
                    {"@odata.type", "#microsoft.graph.mobileAppContentFile" },
                    {"isDependency", false },
                    {"manifest", null },
                    {"name", info.FileName },
                    {"size", info.Size },
                    {"sizeEncrypted", info.EncryptedSize }
                };

                JToken result = await RestApiClient.PostAsync<JToken>(path, data);
                string fileId = result["id"].ToString();

                // The storage URI is polled for until Graph provides it. The renew callback lets
                // UploadToBlob fetch a fresh URI when a blob request returns 403.
                string url = await GetStorageUrl(id, versionId, fileId);
                await UploadToBlob(url, info, async () => await RenewStorageUrl(id, versionId, fileId));

                const string CommitPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions/{2}/files/{3}/commit";
                string commitPath = string.Format(CommitPath, GraphBetaUrl, id, versionId, fileId);
                // These values are passed on unchanged from Detection.xml, as parsed by
                // GetIntumewinInfo.
                var commitData = new
                {
                    fileEncryptionInfo = new
                    {
                        encryptionKey = info.EncryptionKey,
                        macKey = info.MacKey,
                        initialVector = info.InitializationVector,
                        mac = info.Mac,
                        profileIdentifier = info.ProfileIdentifier,
                        fileDigest = info.FileDigest,
                        fileDigestAlgorithm = info.FileDigestAlgorithm,
                    }
                };

                await RestApiClient.PostAsync<JToken>(commitPath, commitData);
                // The commit POST only starts the commit; this call polls uploadState until it
                // reports success or failure.
                await ValidateCommitStatus(id, versionId, fileId);

                // Waits again before the PATCH, in case the commit left the app in the processing
                // state.
                await WaitForPublishingNotProcessing(id);

                // Set version
                const string PatchPathCommitted = "{0}/deviceAppManagement/mobileApps/{1}";
                string patchPathCommitted = string.Format(PatchPathCommitted, GraphBetaUrl, id);
                var committed = new Dictionary<string, object>
                {
                    {"@odata.type", "#microsoft.graph.win32LobApp" },
                    {"committedContentVersion", versionId }
                };

                await RestApiClient.PatchAsync<JToken>(patchPathCommitted, committed);
                // Polls until the app reports the new committedContentVersion, so displayVersion
                // is only changed once the new content is current.
                await ValidateVersion(id, versionId);

                const string PatchPathVersion = "{0}/deviceAppManagement/mobileApps/{1}";
                string patchPathVersion = string.Format(PatchPathVersion, GraphBetaUrl, id);
                var version = new Dictionary<string, object>
                {
                    {"@odata.type", "#microsoft.graph.win32LobApp" },
                    {"displayVersion", displayVersion }
                };

                await RestApiClient.PatchAsync<JToken>(patchPathVersion, version);
            }
            finally
            {
                info?.Dispose();
            }
        }

        /// <summary>
        /// Makes up to 20 tries with a 3 s delay before each, so it gives up after about 60 s of
        /// waiting plus request time.
        /// </summary>
        private async Task ValidateVersion(Guid id, string versionId)
        {
            const string GetVersionPath = "{0}/deviceAppManagement/mobileApps/{1}";
            string getVersionPath = string.Format(GetVersionPath, GraphBetaUrl, id);
            const int maxAttempts = 20;
            for (int i = 0; i < maxAttempts; i++)
            {
                await Task.Delay(3000);
                var version = await RestApiClient.GetAsync<JToken>(getVersionPath);
                if (version["committedContentVersion"].ToString() == versionId)
                {
                    return;
                }
            }

            throw new Exception($"ValidateVersion failed!");
        }

        /// <summary>
        /// Uses the same 20 × 3 s budget as ValidateVersion. commitFileFailed throws at once, any
        /// other state keeps polling, and running out of attempts throws the same message.
        /// </summary>
        private async Task ValidateCommitStatus(Guid id, string versionId, string fileId)
        {
            const string GetCommitStatusPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions/{2}/files/{3}";
            string getCommitStatusPath = string.Format(GetCommitStatusPath, GraphBetaUrl, id, versionId, fileId);

            const int maxAttempts = 20;
            for (int i = 0; i < maxAttempts; i++)
            {
                await Task.Delay(3000);
                JToken commitStatus = await RestApiClient.GetAsync<JToken>(getCommitStatusPath);
                string uploadState = commitStatus["uploadState"].ToString();
                if (uploadState == "commitFileFailed")
                {
                    throw new Exception($"Commit failed!");
                }
                else if (uploadState == "commitFileSuccess")
                {
                    return;
                }
            }

            throw new Exception($"Commit failed!");
        }

        /// <summary>
        /// Loops while the URI is null or empty, with at most five GETs, each after a 3 s delay.
        /// The check at the top of the loop throws on the sixth pass, after about 15 s.
        /// </summary>
        private async Task<string> GetStorageUrl(Guid id, string versionId, string fileId)
        {
            string url = null;

            const string GetUrlPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions/{2}/files/{3}";
            string getUrlPath = string.Format(GetUrlPath, GraphBetaUrl, id, versionId, fileId);

            int i = 0;
            while (string.IsNullOrEmpty(url))
            {
                if (i == 5)
                {
                    throw new Exception("Can't get azureStorageUri");
                }

                await Task.Delay(3000);

                var fileGetResult = await RestApiClient.GetAsync<JToken>(getUrlPath);
                url = fileGetResult["azureStorageUri"].ToString();
                i++;
            }

            return url;
        }

        /// <summary>
        /// Uploads the encrypted file as block-blob blocks, then commits them with a block list.
        /// Each block, and the final list, gets one retry after a 403. The retry renews the URI
        /// through renewUrlAsync and uses the new URI for all later requests. Any status other than
        /// 201 Created ends the upload with an HttpRequestException.
        /// </summary>
        private async Task UploadToBlob(string url, IntunewinFileInfo info, System.Func<Task<string>> renewUrlAsync)
        {
            var blockIds = new List<string>();
            int idx = 0;

            // Reads the encrypted payload from the temp extraction folder recorded in info.Path,
            // not from the caller's stream.
            using (var stream = File.OpenRead(Path.Combine(info.Path, "IntuneWinPackage", "Contents", info.FileName)))
            {
                long len = stream.Length;
                long cur = 0;

                // Blob requests bypass RestApiClient and go straight to the storage URI on a plain
                // client from the factory.
                var httpClient = _httClientFactory.CreateClient();

                string currentUrl = url;

                while (cur < len)
                {
                    long remaining = len - cur;
                    // Blocks are at most 52,428,800 bytes (50 MiB). For example, a 120 MiB file
                    // uploads as blocks of 50, 50 and 20 MiB, with idx 0, 1 and 2. The int cast
                    // cannot overflow, because the minimum never exceeds that constant.
                    int bytesToRead = (int)Math.Min(52428800L, remaining);

                    var buffer = new byte[bytesToRead];
                    // ReadExactly throws if the file ends early, so a short block is never sent.
                    stream.ReadExactly(buffer, 0, bytesToRead);

                    // The index is zero-padded to six digits so that every block id has the same
                    // length, which Azure requires within one blob. For example, idx 0 gives
                    // 000000, which is MDAwMDAw in base64.
                    string blockId = Convert.ToBase64String(Encoding.UTF8.GetBytes(idx.ToString("D6")));
                    blockIds.Add(blockId);

                    HttpResponseMessage put = await PutBlockAsync(httpClient, currentUrl, blockId, buffer);
                    // A 403 is treated as an expired storage URI: the URI is renewed once and the
                    // same block id and buffer are resent.
                    if (put.StatusCode == HttpStatusCode.Forbidden)
                    {
                        currentUrl = await renewUrlAsync();
                        put = await PutBlockAsync(httpClient, currentUrl, blockId, buffer);
                    }

                    if (put.StatusCode != HttpStatusCode.Created)
                    {
                        throw new HttpRequestException($"UploadToBlob block failed" + $"StatusCode={put.StatusCode}({(int)put.StatusCode}), ReasonPhrase='{put.ReasonPhrase}'", null, put.StatusCode);
                    }

                    cur += bytesToRead;
                    idx++;
                }

                // Each id is listed as Latest, so the committed blob uses the most recently
                // uploaded data for that id, in upload order.
                string blockList = "<BlockList>" + string.Join("", blockIds.Select(x => $"<Latest>{x}</Latest>")) + "</BlockList>";

                // The commit targets currentUrl, which may already be a URI renewed during a block
                // retry.
                var commit = await PutBlockListAsync(httpClient, currentUrl, blockList);
                if (commit.StatusCode == HttpStatusCode.Forbidden)
                {
                    currentUrl = await renewUrlAsync();
                    commit = await PutBlockListAsync(httpClient, currentUrl, blockList);
                }

                if (commit.StatusCode != HttpStatusCode.Created)
                {
                    throw new HttpRequestException($"UploadToBlob blocklist failed" + $"StatusCode={commit.StatusCode}({(int)commit.StatusCode}), ReasonPhrase='{commit.ReasonPhrase}'", null, commit.StatusCode);
                }
            }
        }

        private static Task<HttpResponseMessage> PutBlockAsync(HttpClient httpClient, string url, string blockId, byte[] buffer)
        {
            // The storage URI already carries a query string, so the parameters are appended with
            // &. The base64 block id is URL-encoded because it can contain +, / and =.
            var message = new HttpRequestMessage(HttpMethod.Put, url + "" + "&comp=block&blockid=" + HttpUtility.UrlEncode(blockId));
            message.Headers.Add("x-ms-version", BlobStorageApiVersion);
            message.Content = new ByteArrayContent(buffer);
            message.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/octet-stream");
            return httpClient.SendAsync(message);
        }

        private static Task<HttpResponseMessage> PutBlockListAsync(HttpClient httpClient, string url, string blockList)
        {
            var message = new HttpRequestMessage(HttpMethod.Put, url + "&comp=blocklist");
            message.Headers.Add("x-ms-version", BlobStorageApiVersion);
            message.Content = new StringContent(blockList, Encoding.UTF8, System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/xml"));
            return httpClient.SendAsync(message);
        }

        /// <summary>
        /// Asks Graph to renew the upload URI, then polls up to 20 times at 3 s intervals. It
        /// returns the new azureStorageUri on azureStorageUriRenewalSuccess, and throws on
        /// azureStorageUriRenewalFailed or when the attempts run out.
        /// </summary>
        private async Task<string> RenewStorageUrl(Guid id, string versionId, string fileId)
        {
            const string RenewPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions/{2}/files/{3}/renewUpload";
            string renewPath = string.Format(RenewPath, GraphBetaUrl, id, versionId, fileId);

            await RestApiClient.PostAsync<JToken>(renewPath, new { });

            const string GetPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions/{2}/files/{3}";
            string getPath = string.Format(GetPath, GraphBetaUrl, id, versionId, fileId);
            const int maxAttempts = 20;
            for (int i = 0; i < maxAttempts; i++)
            {
                await Task.Delay(3000);

                var status = await RestApiClient.GetAsync<JToken>(getPath);
                string uploadState = status["uploadState"]?.ToString();

                if (uploadState == "azureStorageUriRenewalSuccess")
                {
                    return status["azureStorageUri"].ToString();
                }
                if (uploadState == "azureStorageUriRenewalFailed")
                {
                    throw new Exception("renewUpload failed");
                }
            }

            throw new Exception("renewUpload did not complete");
        }


        /// <summary>
        /// Checks before waiting, so an app that is not processing returns after a single GET.
        /// Otherwise it makes up to 40 checks 3 s apart, about 2 minutes, before throwing. A
        /// missing publishingState counts as not processing.
        /// </summary>
        private async Task WaitForPublishingNotProcessing(Guid id)
        {
            const string GetPath = "{0}/deviceAppManagement/mobileApps/{1}";
            string getPath = string.Format(GetPath, GraphBetaUrl, id);
            const int maxAttempts = 40;
            for (int i = 0; i < maxAttempts; i++)
            {
                var app = await RestApiClient.GetAsync<JToken>(getPath);
                string state = app["publishingState"]?.ToString();

                if (state != "processing")
                    return;

                // 3s wait avoids constant polling
                await Task.Delay(3000);
            }

            throw new Exception("App stayed in 'processing' publishing state too long");
        }

        /// <summary>
        /// Only 412 Precondition Failed is retried, each time with a back-off and a fresh wait for
        /// the processing state to clear. Trace: attempt 1 fails and waits 5 s, attempt 2 fails and
        /// waits 10 s, attempt 3 fails and waits 15 s. When attempt 4 fails, the filter is false
        /// and the exception propagates. Other errors propagate at once.
        /// </summary>
        private async Task<JToken> CreateContentVersionWithRetry(Guid id)
        {
            const string CreateVersionPath = "{0}/deviceAppManagement/mobileApps/{1}/microsoft.graph.win32LobApp/contentVersions";
            string path = string.Format(CreateVersionPath, GraphBetaUrl, id);

            const int MaxRetries = 4;
            int attempt = 1;

            while (true)
            {
                try
                {
                    return await RestApiClient.PostAsync<JToken>(path, new { });
                }
                catch (HttpRequestExceptionExt ex) when (ex.StatusCode == HttpStatusCode.PreconditionFailed && attempt < MaxRetries)
                {
                    await Task.Delay(TimeSpan.FromSeconds(5 * attempt));
                    await WaitForPublishingNotProcessing(id);
                }

                attempt++;
            }
        }

        /// <summary>
        /// The stream must be seekable, since it is rewound first. leaveOpen is true, so the
        /// caller's stream stays open after the archive is disposed. The whole package is extracted
        /// to a new GUID-named folder under the temp path, and Detection.xml supplies the sizes and
        /// encryption values.
        /// </summary>
        private static IntunewinFileInfo GetIntumewinInfo(Stream intunewin)
        {
            intunewin.Seek(0, SeekOrigin.Begin);
            using (ZipArchive archive = new ZipArchive(intunewin, ZipArchiveMode.Read, true))
            {
                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                try
                {
                    archive.ExtractToDirectory(path);
                    XmlDocument detection = new XmlDocument();
                    detection.Load(Path.Combine(path, "IntuneWinPackage", "Metadata", "Detection.xml"));
                    // If any Detection.xml element is missing, SelectSingleNode returns null and
                    // the InnerText access throws. The catch below then deletes the folder and
                    // rethrows.
                    long size = long.Parse(detection.SelectSingleNode("//UnencryptedContentSize").InnerText);
                    string fileName = detection.SelectSingleNode("//FileName").InnerText;
                    // The encrypted size is the length of the extracted Contents file itself, not
                    // a value read from the metadata.
                    long encryptedSize = new FileInfo(Path.Combine(path, "IntuneWinPackage", "Contents", fileName)).Length;
                    string encryptionKey = detection.SelectSingleNode("//EncryptionKey").InnerText;
                    string macKey = detection.SelectSingleNode("//MacKey").InnerText;
                    string initializationVector = detection.SelectSingleNode("//InitializationVector").InnerText;
                    string mac = detection.SelectSingleNode("//Mac").InnerText;
                    string profileIdentifier = detection.SelectSingleNode("//ProfileIdentifier").InnerText;
                    string fileDigest = detection.SelectSingleNode("//FileDigest").InnerText;
                    string fileDigestAlgorithm = detection.SelectSingleNode("//FileDigestAlgorithm").InnerText;

                    return new IntunewinFileInfo
                    {
                        Path = path,
                        EncryptedSize = encryptedSize,
                        FileName = fileName,
                        Size = size,
                        EncryptionKey = encryptionKey,
                        FileDigest = fileDigest,
                        FileDigestAlgorithm = fileDigestAlgorithm,
                        InitializationVector = initializationVector,
                        Mac = mac,
                        ProfileIdentifier = profileIdentifier,
                        MacKey = macKey
                    };
                }
                catch
                {
                    // On failure the partly extracted folder is deleted before rethrowing. On
                    // success it is kept, because UploadToBlob later reads the encrypted file from
                    // it.
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);

                    throw;
                }
            }
        }
    }
}
