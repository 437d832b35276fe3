/*
 * Gets a Let's Encrypt certificate for a hosted website through a LetsEncryptFactory client whose
 * vault is keyed by userName, and passes the site's SiteId and IisId on to certificate creation.
 */
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using System;

namespace TalleRex.Core.Providers.Web.IIs
{
    public partial class IIs10 : HostingServiceProviderBase, IIsApplicationPoolProvider
    {
        public LetsEncryptResult InstallLetsEncryptCertificate(WebSite website, string hostName, string[] SANs, string userName, string email)
        {
            try
            {
                using (var le = SSL.LetsEncrypt.LetsEncryptFactory.Create(userName, ProviderSettings["ACMESharpVaultProfilesRootPath"], Convert.ToBoolean(ProviderSettings["BypassEFS"]), ProviderSettings["LetsEncryptDirectoryUrl"]))
                {
                    return le.CreateCertificate(email, hostName, SANs, website.SiteId, website.IisId);
                }
            }
            catch (Exception ex)
            { 
                // An exception from building the client or creating the certificate becomes a
                // failed result that holds the exception, instead of propagating to the caller.
                var r = new LetsEncryptResult { IsSuccess = false };
                r.AddError("Unable to create/install Lets Encrypt Certificate", ex);
                return r;

            }
        }

    }
}
