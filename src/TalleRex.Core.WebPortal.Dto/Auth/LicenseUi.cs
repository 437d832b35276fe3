/*
 * Summarises a license for the client: name, template, days left before expiry, and flags for
 * expired, existing and default free template.
 */
namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public sealed class LicenseUi
    {
        public string? Name { get; set; }
        
        
        public string? Template { get; set; }
        
        public int DaysRemainingBeforeExpiration { get; set; }
        
        public bool IsExpired { get; set; }
        
        public bool IsExists { get; set; }
        
        public bool IsDefaultFreeTemplate { get; set; }
    }
}
