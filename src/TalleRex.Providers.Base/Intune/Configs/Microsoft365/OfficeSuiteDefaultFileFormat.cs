namespace TalleRex.Providers.Base.Intune.Configs.Microsoft365;

/// <summary>
/// Default file format of the installed Office apps; numbers match OfficeSuiteDefaultFileFormatUi.
/// </summary>
public enum OfficeSuiteDefaultFileFormat
{
    NotConfigured = 0,
    OfficeOpenXMLFormat = 1,
    OfficeOpenDocumentFormat = 2
}
