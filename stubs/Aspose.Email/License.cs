// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// The licence object: a stand-in cannot verify an Aspose licence, so SetLicense always refuses.
namespace Aspose.Email;

public class License
{
    public void SetLicense(Stream stream)
    {
        throw new NotSupportedException("Aspose.Email stand-in: an Aspose.Email licence cannot be verified here.");
    }
}
