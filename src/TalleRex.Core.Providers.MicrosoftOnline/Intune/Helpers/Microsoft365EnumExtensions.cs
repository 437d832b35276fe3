/*
 * Converts four Microsoft 365 Office suite enum settings into the lowercase-camel strings the API
 * expects, each through a small extension method that matches known values and returns a fixed
 * fallback string for everything else.
 */
using TalleRex.Providers.Base.Intune.Configs.Microsoft365;

namespace TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;

/// <summary>
/// API string conversions for the Microsoft 365 Office suite enums.
/// Kept here so the Providers.Base enums stay free of API knowledge.
/// </summary>
public static class Microsoft365EnumExtensions
{
    /// <summary>
    /// Any channel not listed, including an undefined cast value, becomes "none" instead of
    /// throwing.
    /// </summary>
    public static string ToApiString(this OfficeSuiteUpdateChannel channel) => channel switch
    {
        OfficeSuiteUpdateChannel.Current               => "current",
        OfficeSuiteUpdateChannel.Deferred              => "deferred",
        OfficeSuiteUpdateChannel.FirstReleaseCurrent   => "firstReleaseCurrent",
        OfficeSuiteUpdateChannel.FirstReleaseDeferred  => "firstReleaseDeferred",
        OfficeSuiteUpdateChannel.MonthlyEnterprise     => "monthlyEnterprise",
        _                                              => "none"
    };

    /// <summary>
    /// Unlisted architectures fall back to "none", the same as the channel mapping.
    /// </summary>
    public static string ToApiString(this OfficePlatformArchitecture arch) => arch switch
    {
        OfficePlatformArchitecture.x86     => "x86",
        OfficePlatformArchitecture.x64     => "x64",
        OfficePlatformArchitecture.arm     => "arm",
        OfficePlatformArchitecture.neutral => "neutral",
        _                                  => "none"
    };

    /// <summary>
    /// Only OfficeOpenDocumentFormat is tested, so every other value, even an undefined one, yields
    /// "officeOpenXMLFormat".
    /// </summary>
    public static string ToApiString(this OfficeSuiteDefaultFileFormat format) =>
        format == OfficeSuiteDefaultFileFormat.OfficeOpenDocumentFormat
            ? "officeOpenDocumentFormat"
            : "officeOpenXMLFormat";

    /// <summary>
    /// Only Full maps to "full"; every other level is sent as "none".
    /// </summary>
    public static string ToApiString(this InstallProgressDisplayLevel level) =>
        level == InstallProgressDisplayLevel.Full ? "full" : "none";
}
