/*
 * Describes one app's catalog details, plus a Config whose concrete type holds the install
 * settings for that kind of app.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

public class IntuneAppUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? OrgItemId { get; set; }
    public string Description { get; set; }
    public string Publisher { get; set; }
    public bool IsFeatured { get; set; }
    public string InformationUrl { get; set; }
    public string PrivacyInformationUrl { get; set; }
    public string Developer { get; set; }
    public string Owner { get; set; }
    public string Notes { get; set; }
    public string LogoUrl { get; set; }
    public bool IsDeleted { get; set; }
    public DateTimeOffset LastUpdated { get; set; }

    /// <summary>
    /// Os and Type start as Win and WinApp, the same pair that IntuneWinAppConfigUi reports.
    /// Nothing here checks that these match the type of Config.
    /// </summary>
    public IntuneAppOsUi Os { get; set; } = IntuneAppOsUi.Win;
    public IntuneAppTypeUi Type { get; set; } = IntuneAppTypeUi.WinApp;

    public IIntuneAppConfigUi Config { get; set; }
}
