using System.Security.Cryptography.X509Certificates;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// These are the credentials of the application, which are used to obtain applications tokens for other applications.
    /// Application ID is usually the same.
    /// </summary>
    public class ApplicationCredentials
    {
        /// <summary>
        /// This is the application id
        /// </summary>
        public string ApplicationId { get; set; }

        /// <summary>
        /// This is the tenant id
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// The certificate of the tenant.
        /// </summary>
        public X509Certificate2 TenantCertificate { get; set; }

        public ApplicationCredentials()
        {
            // Stays null until a certificate is assigned.
            TenantCertificate = null;
        }
    }
}
