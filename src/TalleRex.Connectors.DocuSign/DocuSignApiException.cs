namespace TalleRex.Connectors.DocuSign;

/// <summary>A DocuSign call failed; the message is written to be shown to the operator.</summary>
public class DocuSignApiException(string message) : Exception(message);
