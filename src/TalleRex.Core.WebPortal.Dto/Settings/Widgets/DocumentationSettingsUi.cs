/*
 * Show flags for documentation sections, including assets, certificates, notes, photos, passwords
 * and PAM history. Each flag defaults to false.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public class DocumentationSettingsUi
{
    public bool ShowAssets { get; set; }
    public bool ShowAuthorizerSettings { get; set; }
    public bool ShowCertificates { get; set; }
    public bool ShowNotes { get; set; }
    public bool ShowPhotos { get; set; }
    public bool ShowPasswords { get; set; }
    public bool ShowPAM { get; set; }
    public bool ShowPAMHistory { get; set; }
}
