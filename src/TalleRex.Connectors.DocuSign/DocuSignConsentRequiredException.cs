namespace TalleRex.Connectors.DocuSign;

/// <summary>
/// DocuSign refused a token because the impersonated user has not granted consent to the
/// integration key; the message says how to grant it.
/// </summary>
public sealed class DocuSignConsentRequiredException(string message) : DocuSignApiException(message);
