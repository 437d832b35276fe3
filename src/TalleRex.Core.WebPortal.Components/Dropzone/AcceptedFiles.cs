/*
 * Holds one comma-separated string listing image MIME types plus the .heic file extension.
 */
namespace TalleRex.Core.WebPortal.Components.Dropzone
{
    public static class AcceptedFiles
    {
        public static string AllImages =
              "image/apng,image/avif,image/gif,image/jpeg,image/png,image/svg+xml,"
            + "image/bmp,image/x-icon,image/tiff,image/webp,.heic";
    }
}
