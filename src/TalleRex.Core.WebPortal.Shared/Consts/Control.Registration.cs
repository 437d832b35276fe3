using System.Linq;
using System.Reflection;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Shared.Consts;

/// <summary>
/// The part of Control that the two halves leave open: a view declared by its address becomes the page route
/// before the last slash and the view name after it, of the route that its page answers at (BlazorAddresses) or
/// else of the address itself, so BlazorUrl gives that back; and once every static
/// field is built (static field initializers of all halves run before the static constructor), each declared
/// view is registered in Controls, ByUrl and ByPageName, and takes as Title the text of its field's name, which
/// the menus, breadcrumbs and pages show (the name itself where no resource gives one).
/// </summary>
public partial class Control
{
    static Control()
    {
        Controls = typeof(Control).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(o => o.FieldType == typeof(Control))
            .Select(o =>
            {
                var control = (Control)o.GetValue(null);
                control.Title = typeof(Control).Localize(o.Name);
                return control;
            })
            .ToArray();

        foreach (var control in Controls)
        {
            // Where two fields share an address, the first one declared keeps it.
            ByUrl.TryAdd(control.LookupKey, control);

            var pageName = control.Page.Name ?? "";
            if (!ByPageName.TryGetValue(pageName, out var list))
                ByPageName[pageName] = list = new List<Control>();
            list.Add(control);
        }
    }

    private static Page PageOfUrl(string url)
    {
        var trimmed = StringHelper.TrimUrl(BlazorAddressOf(url));
        var slash = trimmed.LastIndexOf('/');
        return Page.Parse(slash < 0 ? "" : trimmed.Substring(0, slash));
    }

    private static string ViewOfUrl(string url) => StringHelper.GetLastPathSegment(BlazorAddressOf(url));
}
