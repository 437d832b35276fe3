namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// One choice of a choice-kind connector setting or credential: stored Value and shown Label.
/// </summary>
public class ConnectorSettingChoiceUi
{
	public string Value { get; set; }

	public string Label { get; set; }
}
