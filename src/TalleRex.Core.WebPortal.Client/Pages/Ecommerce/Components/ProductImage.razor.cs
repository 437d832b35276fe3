/*
 * Blazor component logic that, each time parameters are set, fetches a stored file by ImageId
 * through the injected controller and exposes it as a data URL; _isLoading stays true across the
 * fetch.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components
{
    using System.IO;
    using System.Threading.Tasks;
    using Controllers.Ecommerce;
    using Microsoft.AspNetCore.Components;

    public partial class ProductImage
    {
        private string _imageUrl;
        private bool _isLoading;

        [Parameter]
        public int ImageId { get; set; }

        [Parameter]
        public bool UseDefaultImage { get; set; }

        [Parameter]
        public string Class { get; set; } = string.Empty;

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Set before any await, so a render that happens during the fetch sees the loading
            // state.
            _isLoading = true;
            await base.OnParametersSetAsync();
            // When ImageId is zero or negative, _imageUrl is cleared, so no previously
            // loaded picture stays shown.
            _imageUrl = null;
            if (ImageId > 0)
            {
                var image = await EcommerceController.GetFile(ImageId);
                // For a file named "photo.png", the extension ".png" becomes the subtype "png",
                // giving "data:image/png;base64," followed by the file's Base64 content.
                _imageUrl = $"data:image/{Path.GetExtension(image.Name)?.TrimStart('.')};base64,{image.Base64}";
            }

            _isLoading = false;
        }
    }
}
