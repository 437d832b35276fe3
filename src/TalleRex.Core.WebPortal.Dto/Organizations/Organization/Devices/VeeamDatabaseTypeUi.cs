/*
 * Veeam database engines: SqlServer aliases MsSql (0), and PostgreSql is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum VeeamDatabaseTypeUi
{
    MsSql, PostgreSql,
    SqlServer = MsSql,
}
