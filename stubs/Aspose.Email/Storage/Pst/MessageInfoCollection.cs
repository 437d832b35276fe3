// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// A batch of message summaries of one folder.
using System.Collections.ObjectModel;

namespace Aspose.Email.Storage.Pst;

public class MessageInfoCollection : Collection<MessageInfo>
{
    public MessageInfoCollection()
    {
    }

    public MessageInfoCollection(IList<MessageInfo> list) : base(list)
    {
    }
}
