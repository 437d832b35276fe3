namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

/// <summary>
/// How a QuotaViewer shows its quota: a badge for Boolean quotas, text (with a gauge when asked) otherwise.
/// </summary>
public enum QuotaViewerMode
{
    Text,
    Badge
}
