/*
 * Describes an image to insert into an HTML editor: its content, source, alt text, and a width and
 * height kept as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared
{
    public class HtmlEditorInsertImageUi
    {
        public string ImageContent { get; set; }

        public string Width { get; set; }

        public string Height { get; set; }

        public string ImageSrc { get; set; }

        public string AltText { get; set; }
    }
}
