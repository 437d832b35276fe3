
/*
 * Duo install coverage: None (0), Some (1) or All (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;
public enum DuoInstalledTypeUi
{
    None = 0,
    Some = 1,
    All = 2
}
