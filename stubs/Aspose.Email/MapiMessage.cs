// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// A MAPI message: the properties that the PST search reads.
namespace Aspose.Email.Mapi;

public class MapiMessage : IMapiMessageItem, IDisposable
{
    public string? Subject { get; set; }
    public string? Body { get; set; }
    public string? SenderEmailAddress { get; set; }
    public string? SenderName { get; set; }
    public string? DisplayTo { get; set; }
    public string? DisplayCc { get; set; }
    public DateTime DeliveryTime { get; set; }
    public DateTime ClientSubmitTime { get; set; }

    public static MapiMessage Load(Stream stream)
    {
        throw new NotSupportedException("Aspose.Email stand-in: MSG data cannot be parsed here.");
    }

    // The typed item (appointment, task, ...) is the message itself in the stand-in.
    public IMapiMessageItem ToMapiMessageItem() => this;

    public void Dispose()
    {
    }
}
