/*
 * Builds IconWithPopoverModel instances in layers: GetStatusIcon sets icon and color,
 * GetIconWithTitle adds a title, and the message variants add popover messages on top. The Status
 * variants always use the fixed circle icon class, so they differ from the general ones only in
 * not taking an icon. Href is never set here and stays null.
 */
namespace TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

public static class IconWithPopoverHelper
{
	public static IconWithPopoverModel GetIconWithMessages(string icon, PopoverMessageModel[] messages, string title = null, ColorStyle colorStyle = ColorStyle.Default)
	{
		IconWithPopoverModel model = GetIconWithTitle(icon, title, colorStyle);
		model.Messages = messages;

		return model;
	}

	public static IconWithPopoverModel GetIconWithTitle(string icon, string title, ColorStyle colorStyle = ColorStyle.Default)
	{
		IconWithPopoverModel model = GetStatusIcon(icon, colorStyle);
		model.Title = title;

		return model;
	}

	public static PopoverMessageModel GetPopoverMessageModel(string text, bool isDanger = false)
	{
		return new PopoverMessageModel { Message = text, IsDanger = isDanger, };
	}

	public static IconWithPopoverModel GetStatusIcon(string icon, ColorStyle colorStyle = ColorStyle.Default)
	{
		return new IconWithPopoverModel { Icon = icon, ColorStyle = colorStyle };
	}

	public static IconWithPopoverModel GetStatusIconWithMessages(string title, PopoverMessageModel[] messages, ColorStyle colorStyle = ColorStyle.Default)
	{
		IconWithPopoverModel model = GetStatusIconWithTitle(title, colorStyle);
		model.Messages = messages;

		return model;
	}

	public static IconWithPopoverModel GetStatusIconWithMessage(string title, PopoverMessageModel message, ColorStyle colorStyle = ColorStyle.Default)
	{
		IconWithPopoverModel model = GetStatusIconWithTitle(title, colorStyle);
		// Wraps the single message in a one-element array, so a null message gives an array
		// holding null.
		model.Messages = [message];

		return model;
	}

	public static IconWithPopoverModel GetStatusIconWithTitle(string title, ColorStyle colorStyle = ColorStyle.Default)
	{
		return GetIconWithTitle("fas fa-circle fa-lg", title, colorStyle);
	}
}
