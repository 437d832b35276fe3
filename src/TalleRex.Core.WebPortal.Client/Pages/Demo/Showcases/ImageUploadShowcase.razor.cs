/*
 * Renders the demo entry for the image picker: three ImageUpload instances, each in its own
 * section built by AddUploadSection, followed by a Result section. Each picker two-way binds one
 * nullable ImageUploadModel field through Image and ImageChanged, so a chosen image is stored and
 * handed back on the next render. The Result section reads only the field bound to the first
 * picker. It shows a placeholder while that field is null and otherwise the name and approximate
 * payload sizes, using AddResultRow and FormatSize.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    #region Using Directives

    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;
    using ImageUploadComponent = TalleRex.Core.WebPortal.Components.FormControls.ImageUpload.ImageUpload;
    #endregion

    public class ImageUploadShowcase : ComponentBase
    {
        #region Constants

        /// <summary>
        /// Attribute name put on every emitted element and markup tag so that styles scoped to this
        /// component match them.
        /// </summary>
        private const string ScopeAttribute = "b-12j6d6f8ex";
        private const string SectionSeparator = "\r\n\r\n        ";
        private const string RowSeparator = "\r\n                        ";
        #endregion

        #region Fields

        /// <summary>
        /// All three models start null, so each picker first gets no image; a field becomes
        /// non-null only when its picker raises ImageChanged.
        /// </summary>
        private ImageUploadModel? _empty;
        private ImageUploadModel? _restricted;
        private ImageUploadModel? _disabled;
        #endregion

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "image-upload");
            builder.AddComponentParameter(2, "Title", "ImageUpload");
            // The subtitle is added with AddContent, so it is encoded as text rather than parsed
            // as markup.
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle => subtitle.AddContent(0,
                "Avatar-style image picker with preview, modal viewer and delete")));
            builder.AddComponentParameter(4, "Body", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            // Sequences 0, 2 and 4 identify the three sections; each helper call opens a region,
            // so the numbers used inside it never collide with these.
            AddUploadSection(builder, 0, "Empty",
                "Default state — click the plus to choose a file",
                _empty, v => _empty = v);
            builder.AddMarkupContent(1, SectionSeparator);
            AddUploadSection(builder, 2, "Custom accept",
                "Accept=\"image/png,image/jpeg\" — restricts the file picker to specific formats",
                _restricted, v => _restricted = v, accept: "image/png,image/jpeg");
            builder.AddMarkupContent(3, SectionSeparator);
            AddUploadSection(builder, 4, "Disabled",
                "Disabled=\"true\" — both the picker trigger and delete button are inert",
                _disabled, v => _disabled = v, disabled: true);
            builder.AddMarkupContent(5, SectionSeparator);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "demo-section");
            builder.AddAttribute(8, ScopeAttribute);
            builder.AddMarkupContent(9, SectionHeader("Result",
                "The bound ImageUploadModel exposes Name, ImageBase64 and ThumbnailBase64"));
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "demo-form");
            builder.AddAttribute(12, ScopeAttribute);

            // The placeholder branch uses sequence 13 and the filled branch uses 14 to 21, so the
            // renderer treats a switch between them as replacing one subtree with the other.
            if (_empty == null)
            {
                builder.AddMarkupContent(13,
                    $"<div class=\"demo-result-empty\" {ScopeAttribute}><i class=\"brilalin-photo\" {ScopeAttribute}></i>\r\n                        <div {ScopeAttribute}><strong {ScopeAttribute}>No file selected</strong>\r\n                            <span {ScopeAttribute}>Pick an image in the <em {ScopeAttribute}>Empty</em> sample above to see its metadata here.</span></div></div>");
            }
            else
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "demo-result-filled");
                builder.AddAttribute(16, ScopeAttribute);
                AddResultRow(builder, 17, "Name", _empty.Name);
                builder.AddMarkupContent(18, RowSeparator);
                // Sizes are estimates derived from the base64 string length; see FormatSize.
                AddResultRow(builder, 19, "Payload", FormatSize(_empty.ImageBase64) + " base64");
                builder.AddMarkupContent(20, RowSeparator);
                AddResultRow(builder, 21, "Thumbnail", FormatSize(_empty.ThumbnailBase64) + " base64");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one header-plus-picker section; Accept and Disabled are passed only when
        /// requested, so otherwise the component's own defaults apply.
        /// </summary>
        private void AddUploadSection(RenderTreeBuilder builder, int sequence, string title, string description,
            ImageUploadModel? image, Action<ImageUploadModel> setImage, string? accept = null, bool disabled = false)
        {
            // The region opens a fresh sequence space, so the fixed numbers 0 to 11 below can
            // repeat for each of the three calls.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "demo-section");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, SectionHeader(title, description));
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "demo-form");
            builder.AddAttribute(6, ScopeAttribute);
            builder.OpenComponent<ImageUploadComponent>(7);
            builder.AddComponentParameter(8, "Image", image);
            // The setter runs when the picker reports a new image; with this as receiver, the
            // showcase then re-renders, so the picker and the Result section both see the stored
            // model.
            builder.AddComponentParameter(9, "ImageChanged", EventCallback.Factory.Create(this, setImage));

            if (accept != null)
            {
                builder.AddComponentParameter(10, "Accept", accept);
            }

            if (disabled)
            {
                builder.AddComponentParameter(11, "Disabled", true);
            }

            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one label/value row: the label goes in as raw markup, while the value is added
        /// with AddContent, so a file name is encoded as text.
        /// </summary>
        private static void AddResultRow(RenderTreeBuilder builder, int sequence, string label, string? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "demo-result-row");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, $"<span class=\"demo-result-label\" {ScopeAttribute}>{label}</span>\r\n                            ");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "demo-result-value");
            builder.AddAttribute(6, ScopeAttribute);
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static string SectionHeader(string title, string description)
        {
            return $"<div class=\"demo-section-header\" {ScopeAttribute}><h3 {ScopeAttribute}>{title}</h3>\r\n                <span {ScopeAttribute}>{description}</span></div>\r\n            ";
        }

        /// <summary>
        /// Estimates the decoded byte count: each 4 base64 characters encode 3 bytes, so the length
        /// is multiplied by 0.75 and truncated to whole bytes.
        /// </summary>
        private static string FormatSize(string base64)
        {
            // Null or empty payloads report 0 B instead of reaching the Length access.
            if (string.IsNullOrEmpty(base64))
            {
                return "0 B";
            }

            var bytes = (long)(base64.Length * 0.75);

            // From 1024 bytes up, the size is shown in KB with at most one decimal: 4000
            // characters give 3000 bytes, and 3000 / 1024 = 2.93 shows as 2.9 KB, while 1000
            // characters give 750 bytes and stay as 750 B.
            if (bytes >= 1024L)
            {
                return $"{bytes / 1024d:0.#} KB";
            }

            return $"{bytes} B";
        }
        #endregion
    }
}
