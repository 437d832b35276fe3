namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// The tags of a set of images, by kind of tagged item.
/// </summary>
public class ImagesTagsViewModel
{
    public List<long> ImagesIds { get; set; } = new List<long>();
    public List<ImageTagViewModel> SelectedAssetsTags { get; set; } = new List<ImageTagViewModel>();
    public List<ImageTagViewModel> SelectedDevicesTags { get; set; } = new List<ImageTagViewModel>();
    public List<ImageTagViewModel> SelectedLocationsTags { get; set; } = new List<ImageTagViewModel>();
    public List<ImageTagViewModel> SelectedUsersTags { get; set; } = new List<ImageTagViewModel>();
}
