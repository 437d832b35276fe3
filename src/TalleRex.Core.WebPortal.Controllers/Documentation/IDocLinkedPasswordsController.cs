namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

    /// <summary>
    /// Actions of the WebPortal server's DocLinkedPasswordsController, called by the client through its proxy.
    /// </summary>
    public interface IDocLinkedPasswordsController
    {
        Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter);

        Task LinkPasswords(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] passwords);

        Task UnlinkPassword(int userId, int linkedItemId, DocTagType linkedItemType, int passwordId);
    }
}
