using System.IO;
using System.Xml.Serialization;

namespace TalleRex.EnterpriseServer.Base.Licensing;

/// <summary>
/// Reads a licence's XML into its <see cref="LicenseFile"/> for display. It verifies nothing: the
/// Enterprise Server's VerifyLicense is the licence check, and callers run it first.
/// </summary>
public static class LicenseManager
{
    private static readonly XmlSerializer Serializer = new(typeof(LicenseFile));

    public static LicenseFile GetLicenseFromString(string licenseXml)
    {
        using var reader = new StringReader(licenseXml);
        return (LicenseFile)Serializer.Deserialize(reader);
    }
}
