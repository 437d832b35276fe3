namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// The log format that the SmarterStats settings editor offers and stores by name in "LogFormat" (which the provider
/// passes on for each site it adds). No part names a format, not even the editor's default (value 0), so none is
/// offered.
/// </summary>
public enum LogFormat
{
}
