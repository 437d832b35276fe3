/*
 * Renders the demo entry for the two file upload components: BuildRenderTree wraps a
 * ShowcaseSection around a subtitle and BuildBody. BuildBody emits one section per component, each
 * with a raw-markup header from SectionHeader, and passes both components the same file-count and
 * file-size limits. Only the plain FilesUpload receives a selection callback, OnFilesSelected.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using TalleRex.Core.WebPortal.Components.FilesUpload;
    using FilesUploadComponent = TalleRex.Core.WebPortal.Components.FilesUpload.FilesUpload;
    using SmartFilesUploadComponent = TalleRex.Core.WebPortal.Components.FilesUpload.SmartFilesUpload;
    #endregion

    public class FilesUploadShowcase : ComponentBase
    {
        #region Constants

        /// <summary>
        /// Attribute name put on every emitted element and markup tag so that styles scoped to this
        /// component match them.
        /// </summary>
        private const string ScopeAttribute = "b-zjxt6quiob";
        /// <summary>
        /// Limits shared by both components; MaxFileSize is 5 × 1024 × 1024 = 5,242,880 bytes, and
        /// the L suffix makes the arithmetic and the constant long.
        /// </summary>
        private const int MaxFiles = 5;
        private const long MaxFileSize = 5L * 1024 * 1024;
        #endregion

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "files-upload");
            builder.AddComponentParameter(2, "Title", "FilesUpload / SmartFilesUpload");
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle => subtitle.AddMarkupContent(0,
                "Stock files upload components. WIP — to be redesigned.")));
            builder.AddComponentParameter(4, "Body", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "demo-section");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, SectionHeader("FilesUpload", "Drag-and-drop with upload queue"));
            // The using aliases give the component types distinct names within this file.
            builder.OpenComponent<FilesUploadComponent>(4);
            builder.AddComponentParameter(5, "MaxFiles", MaxFiles);
            builder.AddComponentParameter(6, "MaxFileSize", MaxFileSize);
            // The generic Create overload fixes the argument type to IReadOnlyList<FileUpload> to
            // match OnFilesSelected; with this as receiver, the showcase re-renders once the
            // returned task completes.
            builder.AddComponentParameter(7, "OnFilesSelected",
                EventCallback.Factory.Create<IReadOnlyList<FileUpload>>(this, OnFilesSelected));
            builder.CloseComponent();
            builder.CloseElement();

            // Whitespace-only markup that separates the two sections.
            builder.AddMarkupContent(8, "\r\n\r\n        ");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "demo-section");
            builder.AddAttribute(11, ScopeAttribute);
            builder.AddMarkupContent(12, SectionHeader("SmartFilesUpload", "Encrypted IndexedDB-backed upload"));
            // No selection callback is wired here, so the smart variant gets only the two limits.
            builder.OpenComponent<SmartFilesUploadComponent>(13);
            builder.AddComponentParameter(14, "MaxFiles", MaxFiles);
            builder.AddComponentParameter(15, "MaxFileSize", MaxFileSize);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private static string SectionHeader(string title, string description)
        {
            return $"<div class=\"demo-section-header\" {ScopeAttribute}><h3 {ScopeAttribute}>{title}</h3>\r\n                <span {ScopeAttribute}>{description}</span></div>\r\n            ";
        }

        /// <summary>
        /// Returns Task.CompletedTask, so the callback resolves at once and the re-render follows
        /// immediately.
        /// </summary>
        private Task OnFilesSelected(IReadOnlyList<FileUpload> files)
        {
            return Task.CompletedTask;
        }
        #endregion
    }
}
