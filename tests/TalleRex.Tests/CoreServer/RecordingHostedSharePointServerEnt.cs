using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Tests.CoreServer;

/// <summary>A SharePoint Enterprise provider that records each call and answers what the test set for it.</summary>
public class RecordingHostedSharePointServerEnt : RecordingProvider, IHostedSharePointServerEnt
{
	public int[] Enterprise_GetSupportedLanguages() => Answer<int[]>(nameof(Enterprise_GetSupportedLanguages));
	public SharePointEnterpriseSiteCollection[] Enterprise_GetSiteCollections() => Answer<SharePointEnterpriseSiteCollection[]>(nameof(Enterprise_GetSiteCollections));
	public SharePointEnterpriseSiteCollection Enterprise_GetSiteCollection(string url) => Answer<SharePointEnterpriseSiteCollection>(nameof(Enterprise_GetSiteCollection), url);
	public void Enterprise_CreateSiteCollection(SharePointEnterpriseSiteCollection siteCollection) => Record(nameof(Enterprise_CreateSiteCollection), siteCollection);
	public void Enterprise_UpdateQuotas(string url, long maxSize, long warningSize) => Record(nameof(Enterprise_UpdateQuotas), url, maxSize, warningSize);
	public SharePointSiteDiskSpace[] Enterprise_CalculateSiteCollectionsDiskSpace(string[] urls) => Answer<SharePointSiteDiskSpace[]>(nameof(Enterprise_CalculateSiteCollectionsDiskSpace), urls);
	public void Enterprise_DeleteSiteCollection(SharePointEnterpriseSiteCollection siteCollection) => Record(nameof(Enterprise_DeleteSiteCollection), siteCollection);
	public string Enterprise_BackupSiteCollection(string url, string filename, bool zip) => Answer<string>(nameof(Enterprise_BackupSiteCollection), url, filename, zip);
	public void Enterprise_RestoreSiteCollection(SharePointEnterpriseSiteCollection siteCollection, string filename) => Record(nameof(Enterprise_RestoreSiteCollection), siteCollection, filename);
	public byte[] Enterprise_GetTempFileBinaryChunk(string path, long offset, int length) => Answer<byte[]>(nameof(Enterprise_GetTempFileBinaryChunk), path, offset, length);
	public string Enterprise_AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk) => Answer<string>(nameof(Enterprise_AppendTempFileBinaryChunk), fileName, path, chunk);
	public long Enterprise_GetSiteCollectionSize(string url) => Answer<long>(nameof(Enterprise_GetSiteCollectionSize), url);
	public void Enterprise_SetPeoplePickerOu(string site, string ou) => Record(nameof(Enterprise_SetPeoplePickerOu), site, ou);
}
