// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// Any MAPI item that a PST folder can hold (message, contact, appointment, task).
namespace Aspose.Email.Mapi;

public interface IMapiMessageItem
{
}
