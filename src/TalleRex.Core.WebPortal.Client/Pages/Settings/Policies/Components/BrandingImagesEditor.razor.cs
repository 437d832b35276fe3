/*
 * A Blazor component that edits the branding images, background color, powered-by text and link,
 * and optionally an error-page HTML of a bound BrandingImagesUi. When parameters are set, each
 * image string on the model is parsed from a data URL into an ImageUploadModel kept in a private
 * field. Each ImageUpload child's change callback stores the new upload model in that field and
 * writes it back to the model as a data URL. The render tree is built by hand, and regions give
 * each repeated editor its own sequence space.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components
{

    public class BrandingImagesEditor : ComponentBase
    {
        /// <summary>
        /// Edited in place: the upload, text, color and HTML callbacks assign straight onto this
        /// instance, so the parent's object holds the changes.
        /// </summary>
        [Parameter]
        public BrandingImagesUi Model { get; set; }

        /// <summary>
        /// Upload state passed to each ImageUpload child, one field per image property on Model;
        /// null means no image is set.
        /// </summary>
        private ImageUploadModel _image;
        private ImageUploadModel _imageWebDav;
        private ImageUploadModel _favicon;
        private ImageUploadModel _backgroundImage;
        private ImageUploadModel _focusImage;
        private ImageUploadModel _focusImageResetPassword;
        private ImageUploadModel _focusImageWebDav;
        private ImageUploadModel _focusImageResetPasswordWebDav;
        private ImageUploadModel _appleTouchIcon;
        private ImageUploadModel _appleTouchIconWebDav;

        /// <summary>
        /// Every parameter set rebuilds all ten fields from the model strings. Each upload callback
        /// also writes its result back to Model, so re-parsing yields the same base64 data.
        /// </summary>
        public override async Task SetParametersAsync(ParameterView parameters)
        {
            // Runs first so that Model holds the new parameter value before it is parsed below.
            await base.SetParametersAsync(parameters);

            _image = ModelFromDataUrl(Model?.LogoData);
            _imageWebDav = ModelFromDataUrl(Model?.LogoDataWebDav);

            _favicon = ModelFromDataUrl(Model?.FaviconData);
            _backgroundImage = ModelFromDataUrl(Model?.BackgroundImage);
            _focusImage = ModelFromDataUrl(Model?.FocusImage);
            _focusImageResetPassword = ModelFromDataUrl(Model?.FocusImageResetPassword);

            _focusImageWebDav = ModelFromDataUrl(Model?.FocusImageWebDav);
            _focusImageResetPasswordWebDav = ModelFromDataUrl(Model?.FocusImageResetPasswordWebDav);

            _appleTouchIcon = ModelFromDataUrl(Model?.AppleTouchIcon);
            _appleTouchIconWebDav = ModelFromDataUrl(Model?.AppleTouchIconWebDav);

            // base.SetParametersAsync renders before the fields above are assigned, so another
            // render is queued to show the freshly parsed images.
            StateHasChanged();
        }

        /// <summary>
        /// Splits a data URL at its first comma into a header and base64 data, taking the extension
        /// from the header. For example, "data:image/png;base64,&lt;data&gt;" gives the header
        /// "data:image/png;base64", then "png;base64" after the last slash, then "png", so Name is
        /// "image.png" and ImageBase64 is the text after the comma. A null or empty input gives
        /// null.
        /// </summary>
        private static ImageUploadModel ModelFromDataUrl(string dataUrl)
        {
            if (string.IsNullOrEmpty(dataUrl))
            {
                return null;
            }

            var commaIndex = dataUrl.IndexOf(',');
            // Without a comma the whole string is treated as raw base64 and no Name is set.
            if (commaIndex < 0)
            {
                return new ImageUploadModel { ImageBase64 = dataUrl };
            }

            var header = dataUrl[..commaIndex];
            var data = dataUrl[(commaIndex + 1)..];

            // For a header such as "data:image/;base64", the text after the last slash is
            // ";base64", whose first part is empty, so Name stays null.
            var ext = header.Split('/').LastOrDefault()?.Split(';').FirstOrDefault() ?? "";
            var name = string.IsNullOrEmpty(ext) ? null : $"image.{ext}";
            return new ImageUploadModel
            {
                ImageBase64 = data,
                Name = name
            };
        }

        /// <summary>
        /// Converts the other way: a Name of "logo.png" gives the extension "png" and
        /// "data:image/png;base64,&lt;data&gt;". Without a Name the result is
        /// "data:image/;base64,&lt;data&gt;", which ModelFromDataUrl parses back with a null Name.
        /// A null model or empty base64 returns that null or empty value unchanged.
        /// </summary>
        private static string GetImageDataString(ImageUploadModel imageUploadModel)
        {
            var data = imageUploadModel?.ImageBase64;
            if (!string.IsNullOrEmpty(data))
            {
                var extension = string.IsNullOrEmpty(imageUploadModel?.Name) ? string.Empty : Path.GetExtension(imageUploadModel.Name).TrimStart('.');
                data = $"data:image/{extension};base64,{data}";
            }

            return data;
        }

        /// <summary>
        /// Each of the ten upload handlers works the same way. The field is stored so the next
        /// render passes it back to ImageUpload, and the property is written only when a Model is
        /// bound. A null upload model clears the property to null.
        /// </summary>
        private void UploadImage(ImageUploadModel model)
        {
            _image = model;
            if (Model != null)
            {
                Model.LogoData = GetImageDataString(model);
            }
        }

        private void UploadImageWebDav(ImageUploadModel model)
        {
            _imageWebDav = model;
            if (Model != null)
            {
                Model.LogoDataWebDav = GetImageDataString(model);
            }
        }

        private void UploadFavicon(ImageUploadModel model)
        {
            _favicon = model;
            if (Model != null)
            {
                Model.FaviconData = GetImageDataString(model);
            }
        }

        private void UploadBackgroundImage(ImageUploadModel model)
        {
            _backgroundImage = model;
            if (Model != null)
            {
                Model.BackgroundImage = GetImageDataString(model);
            }
        }

        private void UploadFocusImage(ImageUploadModel model)
        {
            _focusImage = model;
            if (Model != null)
            {
                Model.FocusImage = GetImageDataString(model);
            }
        }

        private void UploadFocusImageResetPassword(ImageUploadModel model)
        {
            _focusImageResetPassword = model;
            if (Model != null)
            {
                Model.FocusImageResetPassword = GetImageDataString(model);
            }
        }

        private void UploadFocusImageWebDav(ImageUploadModel model)
        {
            _focusImageWebDav = model;
            if (Model != null)
            {
                Model.FocusImageWebDav = GetImageDataString(model);
            }
        }

        private void UploadFocusImageResetPasswordWebDav(ImageUploadModel model)
        {
            _focusImageResetPasswordWebDav = model;
            if (Model != null)
            {
                Model.FocusImageResetPasswordWebDav = GetImageDataString(model);
            }
        }

        private void UploadAppleTouchIcon(ImageUploadModel model)
        {
            _appleTouchIcon = model;
            if (Model != null)
            {
                Model.AppleTouchIcon = GetImageDataString(model);
            }
        }

        private void UploadAppleTouchIconWebDav(ImageUploadModel model)
        {
            _appleTouchIconWebDav = model;
            if (Model != null)
            {
                Model.AppleTouchIconWebDav = GetImageDataString(model);
            }
        }

        /// <summary>
        /// Once the color is null, the reset link disappears on the next render, because
        /// RenderBackgroundColor shows it only for a non-empty color.
        /// </summary>
        private void ResetBackgroundColor()
        {
            if (Model != null)
            {
                Model.BackgroundColor = null;
            }
        }

        /// <summary>
        /// Sequence numbers 2 to 11 belong to the regions opened in RenderImageEditor, and
        /// numbering restarts at 0 inside each region, so the shared helpers can use fixed numbers
        /// without colliding. The image-container div holds the image and color editors; the row
        /// div holds the text editors and the optional HTML editor.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "image-container");

            // The image field is read at render time, so each ImageUpload receives the upload
            // model as it stood when this render began.
            RenderImageEditor(builder, 2, () => Model.LogoData, _image, UploadImage);
            RenderImageEditor(builder, 3, () => Model.LogoDataWebDav, _imageWebDav, UploadImageWebDav);
            RenderImageEditor(builder, 4, () => Model.FaviconData, _favicon, UploadFavicon);
            RenderImageEditor(builder, 5, () => Model.BackgroundImage, _backgroundImage, UploadBackgroundImage);
            RenderImageEditor(builder, 6, () => Model.FocusImage, _focusImage, UploadFocusImage);
            RenderImageEditor(builder, 7, () => Model.FocusImageResetPassword, _focusImageResetPassword, UploadFocusImageResetPassword);
            RenderImageEditor(builder, 8, () => Model.FocusImageWebDav, _focusImageWebDav, UploadFocusImageWebDav);
            RenderImageEditor(builder, 9, () => Model.FocusImageResetPasswordWebDav, _focusImageResetPasswordWebDav, UploadFocusImageResetPasswordWebDav);
            RenderImageEditor(builder, 10, () => Model.AppleTouchIcon, _appleTouchIcon, UploadAppleTouchIcon);
            RenderImageEditor(builder, 11, () => Model.AppleTouchIconWebDav, _appleTouchIconWebDav, UploadAppleTouchIconWebDav);

            builder.OpenComponent<EditorWithLabelFor<string>>(12);
            // The explicit cast is needed because the parameter value is taken as an object, and a
            // bare lambda has no type of its own.
            builder.AddComponentParameter(13, "For", (Expression<Func<string>>)(() => Model.BackgroundColor));
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment)RenderBackgroundColor);
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row");

            // The current value is captured for this render, and the setter lambda writes edits
            // straight onto Model.
            RenderTextEditor(builder, 17, () => Model.PoweredByText, Model.PoweredByText, value => Model.PoweredByText = value);
            RenderTextEditor(builder, 18, () => Model.PoweredByLink, Model.PoweredByLink, value => Model.PoweredByLink = value);

            // Model is dereferenced here without a null check, so rendering needs a bound Model.
            // The fixed numbers 19 to 22 let the diff add or remove this block cleanly when the
            // flag toggles.
            if (Model.ExtendedBrandingEnabled)
            {
                builder.OpenComponent<EditorWithLabelFor<string>>(19);
                builder.AddComponentParameter(20, "For", (Expression<Func<string>>)(() => Model.ErrorFileHtml));
                builder.AddComponentParameter(21, "Class", "col-12");
                builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<CustomizedHtmlEditor>(0);
                    content.AddComponentParameter(1, "Value", Model.ErrorFileHtml);
                    // Passing this as the receiver makes the component re-render after the
                    // callback has assigned the value.
                    content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ErrorFileHtml = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The region isolates the inner sequence numbers 0 to 2, so calling this helper ten times
        /// keeps the numbering stable for diffing.
        /// </summary>
        private void RenderImageEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, ImageUploadModel image, Action<ImageUploadModel> upload)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ImageUpload>(0);
                content.AddComponentParameter(1, "Image", image);
                // Because the receiver is this, the component re-renders after the upload handler
                // runs and so passes the updated field back to ImageUpload.
                content.AddComponentParameter(2, "ImageChanged", EventCallback.Factory.Create<ImageUploadModel>(this, upload));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The same shape as RenderImageEditor, but it hosts a TextInput, and the col-md-6 class
        /// lets the two text editors share one row.
        /// </summary>
        private void RenderTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "Class", "col-md-6");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(0);
                content.AddComponentParameter(1, "Value", value);
                content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Passed as the ChildContent of the background-color editor: a ColorPicker bound to
        /// Model.BackgroundColor, plus a reset link.
        /// </summary>
        private void RenderBackgroundColor(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");

            content.OpenComponent<ColorPicker>(1);
            content.AddComponentParameter(2, "Class", "width-xs mb-2");
            content.AddComponentParameter(3, "Value", Model.BackgroundColor);
            content.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.BackgroundColor = value));
            content.CloseComponent();

            // The link is shown only while a color is set, so an empty color offers nothing to
            // reset.
            if (!string.IsNullOrEmpty(Model.BackgroundColor))
            {
                content.OpenComponent<LinkButton>(5);
                content.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, ResetBackgroundColor));
                content.AddComponentParameter(7, "ChildContent", (RenderFragment)(button =>
                {
                    // The button text comes from LocalizationHelper under the key
                    // "ResetBackgroundColorBtn".
                    button.AddContent(0, LocalizationHelper.Localize(this, "ResetBackgroundColorBtn", null));
                }));
                content.CloseComponent();
            }

            content.CloseElement();
        }
    }
}
