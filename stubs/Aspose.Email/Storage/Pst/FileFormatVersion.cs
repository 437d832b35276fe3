// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// The PST file format to create.
namespace Aspose.Email.Storage.Pst;

public enum FileFormatVersion
{
    Unicode
}
