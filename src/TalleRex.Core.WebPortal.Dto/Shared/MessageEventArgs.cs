/*
 * Carries a message and its MessageType, plus an optional exception and a list of BulkResult rows;
 * the two-argument constructor sets only the type and the message.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared; 
public class MessageEventArgs
{
    public string Message { get; set; }

    public MessageType Type { get; set; }

    public Exception Exception { get; set; }

    public List<BulkResult> BulkResults { get; set; }

    public MessageEventArgs()
    {
    }
    public MessageEventArgs(MessageType messageType, string message)
    {
        Type = messageType;
        Message = message;
    }
}
