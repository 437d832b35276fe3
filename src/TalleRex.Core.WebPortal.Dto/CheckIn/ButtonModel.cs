/*
 * Holds the state of the check-in button and its hint text.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn;

public class ButtonModel
{
    /// <summary>
    /// The required modifier makes every object initializer set this flag.
    /// </summary>
    public required bool IsCheckedIn { get; set; }

    public string HintTitle { get; set; }
}
