/*
 * Model for SmarterStats settings; the base component maps each property to the lowercased key of
 * the same name.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public class SmarterStatsSettingsUi
{
    public string SmarterUrl { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// Int and bool properties are parsed from stored strings; values that do not parse fall back
    /// to 0 or false.
    /// </summary>
    public int ServerId { get; set; }
    public string LogFormat { get; set; }
    public string LogWildcard { get; set; }
    public string LogDeleteDays { get; set; }
    public string SmarterLogsPath { get; set; }
    public string SmarterLogDeleteMonths { get; set; }
    public string StatisticsUrl { get; set; }
    public bool BuildUncLogsPath { get; set; }
    public int TimeZoneId { get; set; }
}
