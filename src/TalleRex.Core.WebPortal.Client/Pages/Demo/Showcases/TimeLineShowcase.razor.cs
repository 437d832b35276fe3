using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.TimeLine;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class TimeLineShowcase : ComponentBase
{
}
