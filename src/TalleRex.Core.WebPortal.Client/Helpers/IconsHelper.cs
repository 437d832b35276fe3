/*
 * Extension methods that return an icon's class string from one shared IconsService instance, for
 * nullable and non-nullable IconUi values.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class IconsHelper
{
    private static readonly IconsService _iconsService = new(); 

    public static string Class(this IconUi? icon) =>
        _iconsService.Class(icon);

    public static string Class(this IconUi icon) =>
        _iconsService.Class(icon);
}
