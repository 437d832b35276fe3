namespace TalleRex.Providers.Base.SharePoint
{
    /// <summary>
    /// A SharePoint Enterprise server hosting site collections, keyed by url, as Core.Server's
    /// HostedSharePointServerEnt routes run them.
    /// </summary>
    public interface IHostedSharePointServerEnt
    {
        /// <summary>The language ids (LCIDs) a site collection can be created in.</summary>
        int[] Enterprise_GetSupportedLanguages();

        SharePointEnterpriseSiteCollection[] Enterprise_GetSiteCollections();

        SharePointEnterpriseSiteCollection Enterprise_GetSiteCollection(string url);

        void Enterprise_CreateSiteCollection(SharePointEnterpriseSiteCollection siteCollection);

        void Enterprise_UpdateQuotas(string url, long maxSize, long warningSize);

        SharePointSiteDiskSpace[] Enterprise_CalculateSiteCollectionsDiskSpace(string[] urls);

        void Enterprise_DeleteSiteCollection(SharePointEnterpriseSiteCollection siteCollection);

        /// <summary>Backs the collection up to filename (zipped when zip is set) and returns the backup file's path.</summary>
        string Enterprise_BackupSiteCollection(string url, string filename, bool zip);

        void Enterprise_RestoreSiteCollection(SharePointEnterpriseSiteCollection siteCollection, string filename);

        byte[] Enterprise_GetTempFileBinaryChunk(string path, long offset, int length);

        /// <summary>Appends the chunk to the temp file and returns the file's path.</summary>
        string Enterprise_AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk);

        long Enterprise_GetSiteCollectionSize(string url);

        /// <summary>Sets the organizational unit the people picker of the site searches.</summary>
        void Enterprise_SetPeoplePickerOu(string site, string ou);
    }
}
