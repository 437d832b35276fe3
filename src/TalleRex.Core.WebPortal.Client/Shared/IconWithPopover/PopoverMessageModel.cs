/*
 * One line of popover text, flagged when it should show as danger.
 */
namespace TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

public class PopoverMessageModel
{
	public string Message { get; set; }
	public bool IsDanger { get; set; }
}
