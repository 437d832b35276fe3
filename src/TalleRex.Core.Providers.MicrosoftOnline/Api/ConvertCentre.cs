using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.SharePointOnlineServices;
using PnP.Framework.Entities;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Conversions from the SharePoint API to the common provider types.
    /// </summary>
    internal static class ConvertCentre
    {
        /// <summary>
        /// Converts a SharePoint site collection entity to the common type.
        /// </summary>
        /// <param name="siteCollection">The site collection returned from SharePoint.</param>
        /// <returns>The converted site collection.</returns>
        public static SharePointOnlineSiteCollection Get(this SiteEntity siteCollection)
        {
            // A null entity gives an empty object rather than null, so callers never have to
            // null-check the result.
            if (siteCollection == null) {
                return new SharePointOnlineSiteCollection();
            }

            var converted = new SharePointOnlineSiteCollection {
                Url = siteCollection.Url,
                OwnerLogin = siteCollection.SiteOwnerLogin
            };
            ((ServiceProviderItem)converted).Id = SharePointOnlineSiteCollection.GetId(siteCollection.Url);
            converted.OwnerEmail = siteCollection.SiteOwnerLogin;
            converted.LocaleId = siteCollection.Lcid;
            converted.Title = siteCollection.Title;
            // Storage figures are divided by 1024 with integer division, so the remainder is
            // dropped, e.g. 2047 becomes 1.
            converted.Diskspace = siteCollection.StorageUsage / 1024L;
            converted.MaxSiteStorage = siteCollection.StorageMaximumLevel / 1024L;
            converted.WarningStorage = siteCollection.StorageWarningLevel / 1024L;
            return converted;
        }

        /// <summary>
        /// Converts a SharePoint site collection entity to the site disk space type.
        /// </summary>
        /// <param name="siteCollection">The site collection returned from SharePoint.</param>
        /// <returns>The converted site disk space.</returns>
        public static SharePointOnlineSiteDiskSpace GetDiskSpace(this SiteEntity siteCollection)
        {
            // This one divides by 1024d and keeps the fraction, e.g. 2047 gives about 1.999,
            // unlike the whole numbers in Get.
            return siteCollection == null ? new SharePointOnlineSiteDiskSpace() : new SharePointOnlineSiteDiskSpace {
                Url = siteCollection.Url,
                DiskSpace = siteCollection.StorageUsage / 1024d
            };
        }
    }
}
