using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

/// <summary>
/// The localizer that the page's markup reads its texts from (_L).
/// </summary>
public partial class Reassign
{
    [Inject]
    private IStringLocalizer<Reassign> _L { get; set; } = null!;
}
