namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// State of one advanced spam filter option (the increase-score and mark-as-spam settings), stored by number.
/// </summary>
public enum Microsoft365SecurityAntiSpamFilteringOptionUi
{
    Off,
    On,
    Test
}
