/*
 * Show flags for each database server type and for ODBC DSNs in the databases widget, all false by
 * default.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class DatabaseSettingsUi
{
    public bool ShowSqlServer { get; set; }
    public bool ShowMsSqlServerLinux { get; set; }
    public bool ShowMySql { get; set; }
    public bool ShowMySqlLinux { get; set; }
    public bool ShowODBCDSNs { get; set; }
}
