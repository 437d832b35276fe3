/*
 * Receives the icon and popover data to render as its one parameter.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

namespace TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

public partial class IconWithPopover
{
	[Parameter] public IconWithPopoverModel IconModel { get; set; }
}
