using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls.ImageUpload
{
    /// <summary>
    /// Wrapper containing the image and thumbnail as base64 encoded strings
    /// </summary>
    public class ImageUploadModel
    {

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string ImageBase64 { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string ThumbnailBase64 { get; set; }

        #endregion

    }

}
