// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// A MAPI contact, made from vCard data.
namespace Aspose.Email.Mapi;

public class MapiContact : IMapiMessageItem
{
    public static MapiContact FromVCard(Stream stream)
    {
        throw new NotSupportedException("Aspose.Email stand-in: vCard data cannot be converted to a MAPI contact here.");
    }
}
