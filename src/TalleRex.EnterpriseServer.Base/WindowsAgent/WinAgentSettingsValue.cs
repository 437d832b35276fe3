using System.Globalization;
using Newtonsoft.Json;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// The value one agent settings profile holds for one key (a WinAgentSettingsValues row): the stored
/// text, with typed views over it. Switches are stored as "True"/"False", numbers in invariant
/// culture, objects as JSON.
/// </summary>
public class WinAgentSettingsValue
{
    /// <summary>Name of the key (<see cref="WinAgentSettingsKey.Name"/>).</summary>
    public string Key { get; set; }

    public string Value { get; set; }

    /// <summary>Null when the profile leaves the choice to the level above.</summary>
    public bool? AllowUserControl { get; set; }

    /// <summary>Set on a secret whose stored value is kept but not handed out.</summary>
    public bool UseExisting { get; set; }

    public string StringValue
    {
        get => Value;
        set => Value = value;
    }

    /// <summary>Null when the stored text is not a switch.</summary>
    public bool? BoolValue
    {
        get => bool.TryParse(Value, out var result) ? result : null;
        set => Value = value?.ToString();
    }

    /// <summary>Null when the stored text is not a whole number.</summary>
    public int? IntValue
    {
        get => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : null;
        set => Value = value?.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Stores <paramref name="value"/> as JSON; a null value clears the setting.</summary>
    public void Set<T>(T value)
    {
        Value = value is null ? null : JsonConvert.SerializeObject(value);
    }

    /// <summary>The stored JSON read as <typeparamref name="T"/>; default when nothing is stored.</summary>
    public T Get<T>()
    {
        return string.IsNullOrEmpty(Value) ? default : JsonConvert.DeserializeObject<T>(Value);
    }
}
