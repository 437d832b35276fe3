/*
 * Forwards enterprise SharePoint site-collection operations to a remote service, one HTTP POST per
 * call, through the inherited SendPostRequestAsync. Each operation comes as a blocking method that
 * wraps the request in AsyncHelpers.RunSync and an awaitable Async twin that posts the same body
 * to the same route. That route is built by EnviromentHelper.GetUri from
 * "HostedSharePointServerEnt/" plus the operation name. Every request in the file sets
 * verifyPrincipalSession to true. A response whose IsSuccess is false is turned into the exception
 * from GetException and thrown; otherwise its Data is returned, or nothing for the void
 * operations.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Core.Server.Client
{
    public partial class HostedSharePointServerEntProxy : ServiceProxy
    {
        /// <summary>
        /// The method takes no inputs, so the body is an empty anonymous object. The first type
        /// argument, int[], is the type of the response.Data returned below.
        /// </summary>
        public int[] Enterprise_GetSupportedLanguages()
        {
            // RunSync lets callers that cannot await make the request. The route string must stay
            // identical to the one in the Async twin, since the two are separate literals and
            // changing only one would split the pair onto different routes.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSupportedLanguages"), new { }, verifyPrincipalSession: true));
            // A failed response is never handed to the caller. GetException supplies the exception
            // that is thrown, so callers see a failure only as an exception.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Data is read only after the success check, so a failed call never yields a default
            // value in its place.
            return response.Data;
        }

        /// <summary>
        /// This sends the same request as the blocking version but awaits it instead of going
        /// through RunSync.
        /// </summary>
        public async Task<int[]> Enterprise_GetSupportedLanguagesAsync()
        {
            var response = await SendPostRequestAsync<int[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSupportedLanguages"), new { }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// The service's array in Data is returned as received. With no inputs, the body is again
        /// an empty object.
        /// </summary>
        public SharePointEnterpriseSiteCollection[] Enterprise_GetSiteCollections()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SharePointEnterpriseSiteCollection[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSiteCollections"), new { }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The route, the empty body and the failure handling mirror Enterprise_GetSiteCollections
        /// exactly.
        /// </summary>
        public async Task<SharePointEnterpriseSiteCollection[]> Enterprise_GetSiteCollectionsAsync()
        {
            var response = await SendPostRequestAsync<SharePointEnterpriseSiteCollection[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSiteCollections"), new { }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// The url string itself is the whole request body rather than a property of an anonymous
        /// object, unlike the multi-argument operations below.
        /// </summary>
        public SharePointEnterpriseSiteCollection Enterprise_GetSiteCollection(string url)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SharePointEnterpriseSiteCollection, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSiteCollection"), url, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// This posts the bare url string as the body, just as the blocking version does.
        /// </summary>
        public async Task<SharePointEnterpriseSiteCollection> Enterprise_GetSiteCollectionAsync(string url)
        {
            var response = await SendPostRequestAsync<SharePointEnterpriseSiteCollection, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSiteCollection"), url, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// This uses the single-type-argument overload, whose type argument matches the
        /// siteCollection body. No Data is read, so success shows only as the absence of an
        /// exception.
        /// </summary>
        public void Enterprise_CreateSiteCollection(SharePointEnterpriseSiteCollection siteCollection)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SharePointEnterpriseSiteCollection>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_CreateSiteCollection"), siteCollection, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task Enterprise_CreateSiteCollectionAsync(SharePointEnterpriseSiteCollection siteCollection)
        {
            var response = await SendPostRequestAsync<SharePointEnterpriseSiteCollection>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_CreateSiteCollection"), siteCollection, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }


        /// <summary>
        /// The anonymous object takes its property names url, maxSize and warningSize from the
        /// parameter names, so renaming a parameter renames the field sent to the service. Both
        /// sizes are long and are passed through as given.
        /// </summary>
        public void Enterprise_UpdateQuotas(string url, long maxSize, long warningSize)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_UpdateQuotas"), new { url, maxSize, warningSize }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// The body must keep the same three property names as the blocking version for the twins
        /// to send identical requests.
        /// </summary>
        public async Task Enterprise_UpdateQuotasAsync(string url, long maxSize, long warningSize)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_UpdateQuotas"), new { url, maxSize, warningSize }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }


        /// <summary>
        /// The whole urls array is the body. The SharePointSiteDiskSpace array from Data is
        /// returned as received, with no comparison against urls here.
        /// </summary>
        public SharePointSiteDiskSpace[] Enterprise_CalculateSiteCollectionsDiskSpace(string[] urls)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SharePointSiteDiskSpace[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_CalculateSiteCollectionsDiskSpace"), urls, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// This posts the urls array unchanged and returns Data after the same success check.
        /// </summary>
        public async Task<SharePointSiteDiskSpace[]> Enterprise_CalculateSiteCollectionsDiskSpaceAsync(string[] urls)
        {
            var response = await SendPostRequestAsync<SharePointSiteDiskSpace[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_CalculateSiteCollectionsDiskSpace"), urls, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// Delete posts the entire SharePointEnterpriseSiteCollection object, not only its url,
        /// through the same overload as create.
        /// </summary>
        public void Enterprise_DeleteSiteCollection(SharePointEnterpriseSiteCollection siteCollection)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SharePointEnterpriseSiteCollection>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_DeleteSiteCollection"), siteCollection, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task Enterprise_DeleteSiteCollectionAsync(SharePointEnterpriseSiteCollection siteCollection)
        {
            var response = await SendPostRequestAsync<SharePointEnterpriseSiteCollection>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_DeleteSiteCollection"), siteCollection, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }


        /// <summary>
        /// The url, filename and zip flag travel together in one anonymous object. The string the
        /// service returns in Data is handed back unchanged.
        /// </summary>
        public string Enterprise_BackupSiteCollection(string url, string filename, bool zip)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_BackupSiteCollection"), new { url, filename, zip }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The awaited form sends the same three-property body and returns the same Data string.
        /// </summary>
        public async Task<string> Enterprise_BackupSiteCollectionAsync(string url, string filename, bool zip)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_BackupSiteCollection"), new { url, filename, zip }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// The site collection object is nested under a siteCollection property next to filename,
        /// whereas create and delete post it as the top-level body.
        /// </summary>
        public void Enterprise_RestoreSiteCollection(SharePointEnterpriseSiteCollection siteCollection, string filename)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_RestoreSiteCollection"), new { siteCollection, filename }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        public async Task Enterprise_RestoreSiteCollectionAsync(SharePointEnterpriseSiteCollection siteCollection, string filename)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_RestoreSiteCollection"), new { siteCollection, filename }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }


        /// <summary>
        /// offset is a long while length is an int, so a chunk can start beyond the int range while
        /// each request asks for at most int.MaxValue bytes. For example, an offset of 3000000000
        /// is representable but a length of 3000000000 is not.
        /// </summary>
        public byte[] Enterprise_GetTempFileBinaryChunk(string path, long offset, int length)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetTempFileBinaryChunk"), new { path, offset, length }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The parameter types and property names match the blocking version, so both send the same
        /// path, offset and length fields.
        /// </summary>
        public async Task<byte[]> Enterprise_GetTempFileBinaryChunkAsync(string path, long offset, int length)
        {
            var response = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetTempFileBinaryChunk"), new { path, offset, length }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// The chunk bytes, fileName and path go in one body. The string from Data is passed back
        /// to the caller as is.
        /// </summary>
        public string Enterprise_AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_AppendTempFileBinaryChunk"), new { fileName, path, chunk }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// This posts the same fileName, path and chunk body as the blocking version and returns
        /// the resulting Data string.
        /// </summary>
        public async Task<string> Enterprise_AppendTempFileBinaryChunkAsync(string fileName, string path, byte[] chunk)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_AppendTempFileBinaryChunk"), new { fileName, path, chunk }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }


        /// <summary>
        /// The body is the bare url string, as with Enterprise_GetSiteCollection, and the result is
        /// read back as a long.
        /// </summary>
        public long Enterprise_GetSiteCollectionSize(string url)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<long, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSiteCollectionSize"), url, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        public async Task<long> Enterprise_GetSiteCollectionSizeAsync(string url)
        {
            var response = await SendPostRequestAsync<long, object>(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_GetSiteCollectionSize"), url, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The names site and ou become the property names in the posted object, so their spelling
        /// is part of the request format. No Data is read; success means no exception was thrown.
        /// </summary>
        public void Enterprise_SetPeoplePickerOu(string site, string ou)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_SetPeoplePickerOu"), new { site, ou }, verifyPrincipalSession: true));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// This is the awaited counterpart, with the same two-property body and the same failure
        /// handling.
        /// </summary>
        public async Task Enterprise_SetPeoplePickerOuAsync(string site, string ou)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("HostedSharePointServerEnt/Enterprise_SetPeoplePickerOu"), new { site, ou }, verifyPrincipalSession: true);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }
    }
}
