/*
 * RDS encryption levels, from Low (0) up to FipsCompliant (3).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

public enum EncryptionLevelUi
{
    Low = 0,
    ClientCompatible,
    High,
    FipsCompliant
}
