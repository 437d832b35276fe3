namespace TalleRex.Connectors.Base;

/// <summary>
/// One selectable option of a dropdown connector setting: the stored
/// <see cref="Value"/> (identity) and the human-readable <see cref="Label"/>.
/// </summary>
public sealed record ConnectorSettingChoice(string Value, string Label);
