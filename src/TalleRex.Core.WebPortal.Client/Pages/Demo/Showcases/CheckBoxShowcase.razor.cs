/*
 * Holds the starting flag values for the checkbox demo: four start true, while _default and
 * _unchecked start false, the C# default for bool.
 */
using TalleRex.Core.WebPortal.Client.Pages.Demo;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;
public partial class CheckBoxShowcase
{
   
    private bool _default;
    private bool _switch = true;
    private bool _checked = true;
    private bool _unchecked;
    private bool _disabled = true;
    private bool _mark = true;

}
