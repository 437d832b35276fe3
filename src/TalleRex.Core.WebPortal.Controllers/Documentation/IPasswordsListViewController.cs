namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

    /// <summary>
    /// Actions of the WebPortal server's PasswordsListViewController, called by the client through its proxy.
    /// </summary>
    public interface IPasswordsListViewController
    {
        Task<PasswordsListViewModelUi> GetPasswordsList(string publicLink);

        Task<string> GetPassword(string publicLink, int id);

        Task<bool> IsPasswordsListRequiresAuthorization(string publicLink);
    }
}
