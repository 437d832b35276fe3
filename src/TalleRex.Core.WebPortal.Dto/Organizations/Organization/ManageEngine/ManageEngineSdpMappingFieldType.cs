/*
 * Mapped ManageEngine SDP fields: Severity (1), Priority (2) and Status (3).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

public enum ManageEngineSdpMappingFieldType
{
    Severity = 1,
    Priority,
    Status
}
