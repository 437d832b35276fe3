/*
 * Carries the tenant id, application id and Base64 certificate for one Teams connection; Key is
 * the tenant id without hyphens, or empty when null.
 */
using System;

namespace TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers
{
    public class TeamsCredentials
    {
        public string TenantId { set; get; }
        public string TenantApplicationId { set; get; }
        public string TenantCertificateBase64 { set; get; }

        public string Key { get { return TenantId?.Replace("-", "") ?? ""; } }
    }
}
