namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// An Azure resource as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureSqlTdeState
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
    public TdeProperties Properties { get; set; }

    /// <summary>The properties block of the transparent data encryption resource.</summary>
    public class TdeProperties
    {
        public string State { get; set; }
    }
}
