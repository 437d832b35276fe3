/*
 * Wraps the ImageUpload control so a parent can bind a stored file id instead of image data. When
 * the incoming FileId changes, SetParametersAsync fetches that file through the ecommerce
 * controller and shows it as the preview. When the user picks or clears an image, UploadImage
 * stores it and reports the resulting id back. That work is bracketed by Uploading true and then
 * false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class ImageUploadExt : ComponentBase
{
    /// <summary>
    /// Holds the id that the current _image was loaded for. Each incoming FileId is compared with
    /// it, so the same id never triggers a second fetch.
    /// </summary>
    private int _fileId = 0;

	[Inject]
	public IEcommerceController EcommerceController { get; set; } = null!;

	[Parameter]
	public int FileId { get; set; }

	[Parameter]
	public EventCallback<int> FileIdChanged { get; set; }

	[Parameter]
	public int? ThumbnailFileId { get; set; }

	[Parameter]
	public EventCallback<int?> ThumbnailFileIdChanged { get; set; }

	[Parameter]
	public bool IsSaveThumbnail { get; set; }

	[Parameter]
	public bool Uploading { get; set; }

	[Parameter]
	public EventCallback<bool> UploadingChanged { get; set; }

	[Parameter]
	public bool Disabled { get; set; }

	private ImageUploadModel? _image;

	public override async Task SetParametersAsync(ParameterView parameters)
	{
		// Parameters are assigned directly, and the base call later receives an empty view. Base
		// processing then reassigns nothing, but it still runs the lifecycle and the render, and
		// only after any fetch has completed.
		parameters.SetParameterProperties(this);

		var fileId = parameters.GetValueOrDefault("FileId", 0);
		// A FileId of 0 means no file, and the same id as last time means nothing changed; either
		// way no fetch happens. A change to 0 clears the current preview.
		var differentFile = fileId != 0 && fileId != _fileId;

		if (fileId == 0 && _fileId != 0)
		{
			_fileId = 0;
			_image = null;
		}

		if (differentFile)
		{
			_fileId = fileId;

			var file = await EcommerceController.GetFile(_fileId);
			_image = new()
			{
				Name = file.Name,
				ImageBase64 = file.Base64,
			};
		}

		await base.SetParametersAsync(ParameterView.Empty);
	}

	private async Task UploadImage(ImageUploadModel? imageUploadModel)
	{
		await UploadingChanged.InvokeAsync(true);

		var fileId = 0;
		// _image is set before the upload, so the preview shows the picked image at once. _fileId
		// is not updated here, so if the parent passes the new id back, it differs from _fileId
		// and that file is fetched.
		_image = imageUploadModel;
		// Clearing reports id 0 and a null thumbnail. An upload reports the id returned by
		// AddFile, and reports it as the thumbnail id only when IsSaveThumbnail is set.
		if (imageUploadModel == null)
		{
			await FileIdChanged.InvokeAsync(fileId);
			await ThumbnailFileIdChanged.InvokeAsync(null);
		}
		else
		{
			fileId = await EcommerceController.AddFile(new()
			{
				Base64 = imageUploadModel.ImageBase64,
				Name = imageUploadModel.Name,
			});

			await FileIdChanged.InvokeAsync(fileId);
			if (IsSaveThumbnail)
			{
				await ThumbnailFileIdChanged.InvokeAsync(fileId);
			}
		}

		await UploadingChanged.InvokeAsync(false);
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<ImageUpload>(0);
		__builder.AddComponentParameter(1, "Image", (object)_image);
		__builder.AddComponentParameter(2, "ImageChanged", (object)EventCallback.Factory.Create<ImageUploadModel>(this, UploadImage));
		__builder.AddComponentParameter(3, "Disabled", (object)Disabled);
		__builder.CloseComponent();
	}
}
