namespace TalleRex.Core.WebPortal.Controllers.Shared
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Actions of the WebPortal server's HtmlEditorUploadController, called by the client through its proxy.
    /// </summary>
    public interface IHtmlEditorUploadController
    {
        Task<String> UploadImage(Int32 userId, Int32? orgItemId, String imageContent);
    }
}
