namespace TalleRex.Core.WebPortal.Controllers.Shared
{
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto;

    /// <summary>
    /// Actions of the WebPortal server's PublicPasswordsController (the public-link page's passwords view), called by
    /// the client through its proxy.
    /// </summary>
    public interface IPublicPasswordsController
    {
        Task<PasswordsViewResponseUi> GetPasswords(string link);
    }
}
