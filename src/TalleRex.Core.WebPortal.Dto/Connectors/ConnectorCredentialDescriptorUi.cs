using System;

namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// A credential a connector type needs. Kind is the editor to show (0 secret, 1 multi-line
/// secret, 2 text, 3 choice). Choices is never null.
/// </summary>
public class ConnectorCredentialDescriptorUi
{
	public string Key { get; set; }

	public string Label { get; set; }

	public int Kind { get; set; }

	public string HelpText { get; set; }

	public bool Required { get; set; }

	public bool IsSecret { get; set; }

	public ConnectorSettingChoiceUi[] Choices { get; set; } = Array.Empty<ConnectorSettingChoiceUi>();
}
