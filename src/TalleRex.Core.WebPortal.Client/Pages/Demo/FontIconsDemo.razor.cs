/*
 * Renders a page listing the icons of an icon font. On initialization it downloads the icon
 * stylesheet and uses a regular expression to pull each icon's CSS class, name suffix and code
 * into FontIconInfos. The render tree then shows one tile per entry with a copy button, followed
 * by fixed markup with size and weight samples. A failed download or parse is stored in
 * ErrorMessage and shown above the tiles instead of being thrown. The first render runs before the
 * download finishes, so the tile list starts empty and fills on the render that follows
 * OnInitializedAsync.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo;

[Route("/demo/font-icons")]
public class FontIconsDemo : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element opened through OpenScopedElement. The same
    /// token is written by hand into HeaderMarkup, SizesMarkup and the inline label markup, so
    /// changing it means changing every copy, or the scoped styles stop matching those parts.
    /// </summary>
    private const string ScopeAttribute = "b-y0ckfiaje7";

    /// <summary>
    /// Raw HTML added with AddMarkupContent, so it is not escaped and must stay well-formed.
    /// </summary>
    private const string HeaderMarkup =
        "<div class=\"w-75 text-center mx-auto\" b-y0ckfiaje7><div style=\"text-align:left;margin-left:10px;\" b-y0ckfiaje7><p b-y0ckfiaje7>Font Name : TalleRex.Icons</p></div></div>\r\n    ";

    /// <summary>
    /// Static sample block appended after the tile list, inside the outermost div; every icon in it
    /// uses one fixed class, and only the size and weight classes vary.
    /// </summary>
    private const string SizesMarkup =
        "<div class=\"w-75 text-center mt-3 mx-auto\" b-y0ckfiaje7><div class=\"mt-3\" b-y0ckfiaje7><span class=\"d-block fw-700 fs-xl\" b-y0ckfiaje7>Font size 1) Isn't set 2) fa-lg 3) fa-xs 4) fa-sm 5) fa-1x 6) fa-2x and so on</span>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-lg\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-xs\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-sm\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-1x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-2x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-3x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-4x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-5x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-6x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-7x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-8x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-9x\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fa-10x\" b-y0ckfiaje7></i></div>\r\n        <div class=\"fa-9x mt-3\" b-y0ckfiaje7><span class=\"d-block fw-700 fs-xl\" b-y0ckfiaje7>Bootstrap font weight: fw-300 fw-400 fw-500 fw-700 fw-900 fw-n</span>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fw-300\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fw-400\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fw-500\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fw-700\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fw-900\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fw-n\" b-y0ckfiaje7></i></div>\r\n        <div class=\"mt-3\" b-y0ckfiaje7><span class=\"d-block fw-700 fs-xl\" b-y0ckfiaje7>Bootstrap font size: fs-nano fs-xs fs-sm fs-b fs-md fs-lg fs-xl fs-xxl</span>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-nano\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-xs\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-sm\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-b\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-md\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-lg\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-xl\" b-y0ckfiaje7></i>\r\n            <i class=\"sf-icon-sharepoint2013-and-2016 fs-xxl\" b-y0ckfiaje7></i></div></div>";

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    /// <summary>
    /// An empty string means no error; any other value makes BuildRenderTree add a red span above
    /// the list.
    /// </summary>
    private string ErrorMessage { get; set; } = string.Empty;

    /// <summary>
    /// Filled only by OnInitializedAsync and read by BuildRenderTree; it is never cleared, so
    /// entries stay in stylesheet order.
    /// </summary>
    private List<FontIconInfo> FontIconInfos = new();

    /// <summary>
    /// Sequence numbers step by three around each OpenScopedElement call because that helper uses
    /// sequence, sequence+1 and sequence+2. For example, the outer div takes 0 to 2, so the header
    /// markup uses 3. The numbers inside the loop repeat on every pass, which is accepted for
    /// loops, and no key is set, so tiles are matched by position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Opened here and closed only by the final CloseElement, so everything below, including
        // SizesMarkup, sits inside it.
        OpenScopedElement(builder, 0, "div", "w-100 text-center m-3");
        builder.AddMarkupContent(3, HeaderMarkup);
        OpenScopedElement(builder, 4, "div", "w-75 text-center mx-auto");

        // The error span can appear together with any tiles parsed before the failure, because the
        // list is not emptied on error.
        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            OpenScopedElement(builder, 7, "span", "text-danger fs-xxl");
            builder.AddContent(10, ErrorMessage);
            builder.CloseElement();
        }

        OpenScopedElement(builder, 11, "ul", "ultile");
        // Each tile nests li, innerTile, an icon block, a Name row and a PUA row. Opens and closes
        // must pair exactly: three closes after each three-level block, then two more for
        // innerTile and li.
        foreach (FontIconInfo fontIcon in FontIconInfos)
        {
            OpenScopedElement(builder, 14, "li", "litile");
            OpenScopedElement(builder, 17, "div", "innerTile");

            OpenScopedElement(builder, 20, "div", "iconouterdiv");
            OpenScopedElement(builder, 23, "div", "iconinnerdiv");
            // The parsed class plus icon is what shows the font glyph; the span itself has no
            // text.
            OpenScopedElement(builder, 26, "span", fontIcon.Style + " icon");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(29, "\r\n                        ");

            OpenScopedElement(builder, 30, "div", "txtouterdiv");
            OpenScopedElement(builder, 33, "div", "txtinnerdiv");
            builder.AddMarkupContent(36, "<span class=\"nametxt\" b-y0ckfiaje7>Name</span>\r\n                                ");
            OpenScopedElement(builder, 37, "span", "valuetxt");
            builder.AddContent(40, fontIcon.IconName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(41, "\r\n                        ");

            OpenScopedElement(builder, 42, "div", "txtouterdiv");
            OpenScopedElement(builder, 45, "div", "txtinnerdiv");
            builder.AddMarkupContent(48, "<span class=\"nametxt\" b-y0ckfiaje7>PUA</span>\r\n                                ");
            OpenScopedElement(builder, 49, "span", "valuetxt");
            builder.AddContent(52, fontIcon.Code);
            builder.AddMarkupContent(53, " \r\n                                    ");
            // The copy button sits inside the PUA value span and copies the CSS class name
            // (Style), not the code shown beside it.
            builder.OpenComponent<CopyToClipboard>(54);
            builder.AddComponentParameter(55, "TextToCopy", fontIcon.Style);
            builder.AddComponentParameter(56, "Title", "Copy " + fontIcon.Style + " to clipboard");
            builder.AddComponentParameter(57, "Class", "ml-85px");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the ul, then the w-75 container that holds the error span and the list.
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(58, "\r\n    ");
        builder.AddMarkupContent(59, SizesMarkup);
        builder.CloseElement();
    }

    /// <summary>
    /// Opens an element and adds its class and the scope attribute using three consecutive sequence
    /// numbers. The caller must close the element and must not reuse sequence+1 or sequence+2.
    /// </summary>
    private static void OpenScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass)
    {
        builder.OpenElement(sequence, elementName);
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddAttribute(sequence + 2, ScopeAttribute);
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            // The path is relative, so it resolves against the injected client's BaseAddress; a
            // missing base address or a failed request throws and lands in the catch.
            string cssIconString = await HttpClient.GetStringAsync("/css/sf-icons/tallerex-icons-font.css");
            // Group 1 is the full class, group 2 the part after sf-icon-, and group 3 the text
            // after the backslash inside the quoted content. Because . does not cross newlines,
            // each match lies on one line that starts right after a newline. For the line
            // .sf-icon-home:before { content: "\e001"; } the groups are sf-icon-home, home and
            // e001.
            string pattern = @"\n\.(sf-icon-(.+)):before.+""\\(.+)""";
            // NextMatch resumes scanning after the previous match, so icons are added in the order
            // they appear in the stylesheet.
            for (Match match = Regex.Match(cssIconString, pattern); match.Success; match = match.NextMatch())
            {
                Group iconStyle = match.Groups[1];
                Group iconName = match.Groups[2];
                Group iconCode = match.Groups[3];

                FontIconInfos.Add(new FontIconInfo
                {
                    Code = iconCode.Value,
                    IconName = iconName.Value,
                    Style = iconStyle.Value
                });
            }
        }
        catch (Exception ex)
        {
            // Only the message is kept; the exception is dropped, and icons added before the
            // failure remain in the list.
            ErrorMessage = ex.Message;
        }
    }

    /// <summary>
    /// Fixed after construction through init setters. Style holds the full CSS class, IconName the
    /// suffix and Code the code text without its backslash.
    /// </summary>
    private sealed class FontIconInfo
    {
        public string IconName { get; init; } = string.Empty;

        public string Code { get; init; } = string.Empty;

        public string Style { get; init; } = string.Empty;
    }
}
