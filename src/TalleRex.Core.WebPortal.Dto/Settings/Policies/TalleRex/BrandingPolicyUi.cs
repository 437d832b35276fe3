/*
 * Holds branding settings as a root object derived from PolicyUiBase, with four nested sections
 * for images, address, guest users and default view mode. Each section is created by its
 * initializer, so a new root never has a null section, but the strings inside the sections have no
 * initializer and start out null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class BrandingPolicyUi : PolicyUiBase
{
    public BrandingImagesUi BrandingImages { get; set; } = new BrandingImagesUi();
    public BrandingAddressUi BrandingAddress { get; set; } = new BrandingAddressUi();
    public BrandingGuestUsersUi BrandingGuestUsers { get; set; } = new BrandingGuestUsersUi();
    public BrandingViewModeUi DefaultViewMode { get; set; } = new BrandingViewModeUi();
}

public class BrandingImagesUi
{
    public bool BrandingEnabled { get; set; }
    public bool ExtendedBrandingEnabled { get; set; }
    /// <summary>
    /// Image and icon fields are plain strings, and several come in pairs with a WebDav variant;
    /// nothing here keeps a pair in step.
    /// </summary>
    public string LogoData { get; set; }
    public string LogoDataWebDav { get; set; }
    public string FaviconData { get; set; }
    public string PoweredByText { get; set; }
    public string PoweredByLink { get; set; }
    public string ErrorFileHtml { get; set; }
    public string BackgroundColor { get; set; }
    public string BackgroundImage { get; set; }
    public string FocusImage { get; set; }
    public string FocusImageResetPassword { get; set; }
    public string FocusImageWebDav { get; set; }
    public string FocusImageResetPasswordWebDav { get; set; }
    public string AppleTouchIcon { get; set; }
    public string AppleTouchIconWebDav { get; set; }
}

public class BrandingAddressUi
{
    public string CompanyName { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
}

public class BrandingGuestUsersUi
{
    public string GuestsRedirectPage { get; set; }
}

public class BrandingViewModeUi
{
    public bool IsVw { get; set; }
    /// <summary>
    /// Theme, Skin and FontSize have no initializer, so they take their type's default on a new
    /// instance even though the view mode object itself is created; Version starts at 0.
    /// </summary>
    public BrandingViewModeThemeUi Theme { get; set; }
    public BrandingViewModeSkinUi Skin { get; set; }
    public BrandingFondSizeUi FontSize { get; set; }
    public int Version { get; set; }
}
