namespace TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

    /// <summary>
    /// Actions of the WebPortal server's MailTemplatesController, called by the client through its proxy.
    /// </summary>
    public interface IMailTemplatesController
    {
        Task<IEnumerable<SettingsMailTemplateGroupUi>> GetMailTemplatesAll(int? selectedUserId);

        Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalCssSettings(int? selectedUserId);

        Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalFooterSettings(int? selectedUserId);
    }
}
