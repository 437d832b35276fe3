using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// SharePoint Enterprise controller: POST HostedSharePointServerEnt/{action}, each action
    /// handing its arguments to the IHostedSharePointServerEnt provider named in the Settings
    /// header. A url (or the array of urls) comes as the bare body; several arguments come as one
    /// object keyed by parameter name.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class HostedSharePointServerEntController : ApiControllerBase
    {
        private IHostedSharePointServerEnt _provider;
        public HostedSharePointServerEntController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>Resolved on first use and kept for the rest of this controller instance.</summary>
        private IHostedSharePointServerEnt Provider => _provider ?? (_provider = GetProvider<IHostedSharePointServerEnt>());

        [HttpPost]
        public int[] Enterprise_GetSupportedLanguages()
        {
            return Provider.Enterprise_GetSupportedLanguages();
        }

        [HttpPost]
        public SharePointEnterpriseSiteCollection[] Enterprise_GetSiteCollections()
        {
            return Provider.Enterprise_GetSiteCollections();
        }

        [HttpPost]
        public SharePointEnterpriseSiteCollection Enterprise_GetSiteCollection(string url)
        {
            return Provider.Enterprise_GetSiteCollection(url);
        }

        [HttpPost]
        public void Enterprise_CreateSiteCollection(SharePointEnterpriseSiteCollection siteCollection)
        {
            Provider.Enterprise_CreateSiteCollection(siteCollection);
        }

        [HttpPost]
        public void Enterprise_UpdateQuotas(string url, long maxSize, long warningSize)
        {
            Provider.Enterprise_UpdateQuotas(url, maxSize, warningSize);
        }

        [HttpPost]
        public SharePointSiteDiskSpace[] Enterprise_CalculateSiteCollectionsDiskSpace(string[] urls)
        {
            return Provider.Enterprise_CalculateSiteCollectionsDiskSpace(urls);
        }

        [HttpPost]
        public void Enterprise_DeleteSiteCollection(SharePointEnterpriseSiteCollection siteCollection)
        {
            Provider.Enterprise_DeleteSiteCollection(siteCollection);
        }

        [HttpPost]
        public string Enterprise_BackupSiteCollection(string url, string filename, bool zip)
        {
            return Provider.Enterprise_BackupSiteCollection(url, filename, zip);
        }

        [HttpPost]
        public void Enterprise_RestoreSiteCollection(SharePointEnterpriseSiteCollection siteCollection, string filename)
        {
            Provider.Enterprise_RestoreSiteCollection(siteCollection, filename);
        }

        /// <summary>The chunk goes out as a base64 string, as the proxy's byte[] reads it.</summary>
        [HttpPost]
        public byte[] Enterprise_GetTempFileBinaryChunk(string path, long offset, int length)
        {
            return Provider.Enterprise_GetTempFileBinaryChunk(path, offset, length);
        }

        [HttpPost]
        public string Enterprise_AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
        {
            return Provider.Enterprise_AppendTempFileBinaryChunk(fileName, path, chunk);
        }

        [HttpPost]
        public long Enterprise_GetSiteCollectionSize(string url)
        {
            return Provider.Enterprise_GetSiteCollectionSize(url);
        }

        [HttpPost]
        public void Enterprise_SetPeoplePickerOu(string site, string ou)
        {
            Provider.Enterprise_SetPeoplePickerOu(site, ou);
        }
    }
}
