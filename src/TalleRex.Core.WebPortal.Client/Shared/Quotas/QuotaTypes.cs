namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

/// <summary>
/// The stored quota types (QuotaTypeId) that <see cref="QuotaEditor"/> treats apart: a feature that is on or off is
/// QuotaTypeUi.Boolean's 1. Readonly's number is named nowhere; it stands outside QuotaTypeUi's 1-4, so every type
/// that the Enterprise Server stores keeps its editor.
/// </summary>
public enum QuotaTypes
{
    AvailableFeature = 1,
    Readonly = 5,
}
