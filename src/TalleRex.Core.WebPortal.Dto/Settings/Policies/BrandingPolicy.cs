using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies
{
    /// <summary>
    /// The members ending in WebDav sit beside their newer counterparts, so both may need to be
    /// read or written when branding is loaded.
    /// </summary>
    public class BrandingPolicy
    {        
        public string? LogoUrl { get; set; }

        /// <summary>
        /// For backwards compatibility.
        /// </summary>
        public string? LogoUrlWebDav { get; set; }

        /// <summary>
        /// Kept alongside LogoUrl and LogoUrlWebDav; a change to one image member does not touch
        /// the others.
        /// </summary>
        public string? FaviconUrl { get; set; }

        public string? BackgroundColor { get; set; }

        public string? BackgroundImage { get; set; }

        public string? PoweredByText { get; set; }

        public string? PoweredByLink { get; set; }

        public string? CompanyName { get; set; }

        /// <summary>
        /// This is the IIS Root URL that the customer will login to the TalleRex customer portal
        /// </summary>
        public string? PortalUrl { get; set; }

        /// <summary>
        /// FocusImageWebDav is the older name for this value, as its own summary notes.
        /// </summary>
        public string? FocusImage { get; set; }

        public string? FocusImageResetPassword { get; set; }

        /// <summary>
        /// For backwards compatibility.  WebDav has been changed to FocusImage
        /// </summary>
        public string? FocusImageWebDav { get; set; }

        /// <summary>
        /// Focus Image used at the PasswordReset page
        /// </summary>
        public string? FocusImageResetPasswordWebDav { get; set; }

        /// <summary>
        /// AppleTouchIconWebDav is the older name for this value, as its own summary notes.
        /// </summary>
        public string? AppleTouchIcon { get; set; }

        /// <summary>
        /// For backwards compatibility.  WebDav has been changed to AppleTouchIcon
        /// </summary>
        public string? AppleTouchIconWebDav { get; set; }
    }
}
