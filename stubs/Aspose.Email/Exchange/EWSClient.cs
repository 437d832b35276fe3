// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// The namespace Aspose.Email.Exchange, which the provider imports; the provider calls none of its members.
namespace Aspose.Email.Exchange;

public static class EWSClient
{
}
