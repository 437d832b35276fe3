namespace TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

    /// <summary>
    /// Actions of the WebPortal server's MailTemplatesEditorController, called by the client through its proxy.
    /// </summary>
    public interface IMailTemplatesEditorController
    {
        Task<SettingMailTemplateItemEditUi> GetDefaultMailTemplateSettings(int? selectedUserId, string settingsName);

        Task<SettingMailTemplateCssEditUi> GetMailTemplateCssSettings(int? selectedUserId, string settingsName);

        Task<SettingMailTemplateFooterEditUi> GetMailTemplateFooterSettings(int? selectedUserId);

        Task<SettingMailTemplateItemEditUi> GetMailTemplateSettings(int? selectedUserId, string settingsName);

        Task SetMailTemplateCssSettings(int? selectedUserId, string settingsName, SettingMailTemplateCssEditUi settingMailTemplateCssEdit);

        Task SetMailTemplateFooterSettings(int? selectedUserId, SettingMailTemplateFooterEditUi settingMailTemplateFooterEdit);

        Task SetMailTemplateSettings(int? selectedUserId, SettingMailTemplateItemEditUi settingMailTemplateItemEdit);

        Task ResetMailTemplateSettings(int? selectedUserId, string settingsName);

        Task ResetAllMailTemplateSettings(int? selectedUserId);

        Task<List<MailTemplateCustomisationStatusUi>> GetMailTemplatesCustomisationStatus(int? selectedUserId);
    }
}
