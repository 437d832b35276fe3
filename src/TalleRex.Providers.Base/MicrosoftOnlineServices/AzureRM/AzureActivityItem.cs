namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// One Azure activity alert found by a query of a Log Analytics workspace (a row of its AzureActivity table):
/// the common columns, and every column of the row by name in Fields.
/// </summary>
public class AzureActivityItem
{
    public DateTime? TimeGenerated { get; set; }
    public string OperationName { get; set; }
    public string Level { get; set; }
    public string ActivityStatus { get; set; }
    public string ResourceGroup { get; set; }
    public string Resource { get; set; }
    public string Caller { get; set; }
    public Dictionary<string, string> Fields { get; set; } = new();
}
