/*
 * Carries an exception reported by the WSUS console process. It keeps the source type name,
 * message and stack trace separately and joins them into the message as "Type: Message.
 * StackTrace".
 */
namespace TalleRex.Core.Providers.Wsus.Client;

public class WsusConsoleClientException : Exception
{
    public WsusConsoleClientException(string sourceType, string sourceMessage, string sourceStackTrace) : base(
        $"{sourceType}: {sourceMessage}. {sourceStackTrace}")
    {
        SourceType = sourceType;
        SourceMessage = sourceMessage;
        SourceStackTrace = sourceStackTrace;
    }

    public string SourceType { get; set; }

    public string SourceMessage { get; set; }

    public string SourceStackTrace { get; set; }
}
