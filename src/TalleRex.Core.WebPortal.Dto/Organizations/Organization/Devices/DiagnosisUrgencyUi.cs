/*
 * Diagnosis urgency from Now (1) to Monitor (3); Unspecified shares Unknown's 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum DiagnosisUrgencyUi
{
    Unknown = 0,
    Now = 1,
    Soon = 2,
    Monitor = 3,
    Unspecified = Unknown,
}
