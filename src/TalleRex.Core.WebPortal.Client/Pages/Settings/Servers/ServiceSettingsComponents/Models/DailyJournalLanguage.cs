namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// Members are two-letter ISO 639-1 language codes, so ToString gives a code such as "da" after
/// lowercasing.
/// </summary>
public enum DailyJournalLanguage
{
    /// <summary> Danish </summary>
    Da,

    /// <summary> German </summary>
    De,

    /// <summary> Greek </summary>
    El,

    /// <summary> English </summary>
    En,

    /// <summary> Spanish </summary>
    Es,

    /// <summary> Finnish </summary>
    Fi,

    /// <summary> French </summary>
    Fr,

    /// <summary> Hungarian </summary>
    Hu,

    /// <summary> Italian </summary>
    It,

    /// <summary> Japanese </summary>
    Ja,

    /// <summary> Bokmål, Norwegian </summary>
    Nb,

    /// <summary> Dutch </summary>
    Nl,

    /// <summary> Polish </summary>
    Pl,

    /// <summary> Portuguese </summary>
    Pt,

    /// <summary> Russian </summary>
    Ru,

    /// <summary> Swedish </summary>
    Sv,

    /// <summary> Turkish </summary>
    Tr
}
