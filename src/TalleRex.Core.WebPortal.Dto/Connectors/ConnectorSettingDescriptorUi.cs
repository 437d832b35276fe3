using System;

namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// A setting a connector type declares. Kind is the editor to show (0 text, 1 boolean, 2 choice,
/// 3 number, 4 callback URL); Scope is a bit set (1 = per connection). Choices is never null.
/// </summary>
public class ConnectorSettingDescriptorUi
{
	public string Key { get; set; }

	public string Label { get; set; }

	public int Kind { get; set; }

	public int Scope { get; set; }

	public string HelpText { get; set; }

	public string? DefaultValue { get; set; }

	public bool Required { get; set; }

	public ConnectorSettingChoiceUi[] Choices { get; set; } = Array.Empty<ConnectorSettingChoiceUi>();
}
