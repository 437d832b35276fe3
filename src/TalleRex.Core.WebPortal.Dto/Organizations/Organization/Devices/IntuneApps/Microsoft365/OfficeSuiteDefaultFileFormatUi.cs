/*
 * Default Office file format choices; the underscored names alias the two formats, so
 * Office_open_XML_format equals OfficeOpenXMLFormat (1), and NotConfigured is 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
public enum OfficeSuiteDefaultFileFormatUi
{
    NotConfigured = 0,
    OfficeOpenXMLFormat = 1,
    OfficeOpenDocumentFormat = 2,
    Office_open_XML_format = OfficeOpenXMLFormat,
    Office_openDocument_format = OfficeOpenDocumentFormat,
}
