namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// The time zone that the SmarterStats settings editor offers and stores by number in "TimeZoneId" (the provider's
/// default time zone for the sites it adds). No part names a zone, not even the editor's default (27), so none is
/// offered and the number is kept.
/// </summary>
public enum Timezone
{
}
