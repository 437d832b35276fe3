/*
 * String values naming the result of a connector consent attempt.
 */
namespace TalleRex.Core.WebPortal.Shared.Consts;

public static class ConnectorConsentOutcome
{
    public const string Granted = "granted";
    public const string Denied = "denied";
    public const string Failed = "failed";
}
