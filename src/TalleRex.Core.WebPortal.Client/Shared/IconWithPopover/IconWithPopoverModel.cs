/*
 * Data behind one icon with popover: icon class, color, title, messages and an optional link.
 */
namespace TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

public class IconWithPopoverModel
{
	public string Icon { get; set; }
	public ColorStyle ColorStyle { get; set; }
	public string Title { get; set; }
	public PopoverMessageModel[] Messages { get; set; }
	public string Href { get; set; }
}
