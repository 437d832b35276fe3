namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// The security state of one database of an Azure SQL logical server; TdeState stays null when
/// its transparent data encryption could not be read.
/// </summary>
public class AzureSqlDatabaseSecurityItem
{
    public string Name { get; set; }
    public string TdeState { get; set; }
}
