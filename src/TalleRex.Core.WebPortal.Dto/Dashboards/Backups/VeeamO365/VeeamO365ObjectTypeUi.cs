/*
 * Kinds of backed-up object, valued 1 to 4: group, user, site, team.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

public enum VeeamO365ObjectTypeUi
{
    Group = 1,
    User = 2,
    Site = 3,
    Team = 4
}
