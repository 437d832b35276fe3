namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// A set of named string values (e.g. the content summary of a backup).
/// </summary>
public class KeyValueBunch
{
    public Dictionary<string, string> Settings { get; set; } = new();

    /// <summary>The values as [name, value] pairs.</summary>
    public string[][] KeyValueArray => Settings.Select(s => new[] { s.Key, s.Value }).ToArray();
}
