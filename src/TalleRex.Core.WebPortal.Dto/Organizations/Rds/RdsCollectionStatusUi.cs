/*
 * RDS collection states: Undefined (0), Active (1) and two pending creation steps (2 and 3).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;
public enum RdsCollectionStatusUi
{
    Undefined = 0, Active = 1, PendingCollectionCreation = 2, PendingCollectionSettingsCreation = 3
}
