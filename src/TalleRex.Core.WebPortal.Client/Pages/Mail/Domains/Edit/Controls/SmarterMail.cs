/*
 * Edits mail-domain settings for this server type. It shows a MailAccountDropdown that excludes
 * mailboxes and, for administrators only, sections for features, sharing and limits; sharing is
 * left out when the domain's license type is "pro". BindDomain asks AuthStateProvider for the
 * current user to decide which sections show, then stores the domain and re-renders. SaveDomain
 * writes the dropdown's choice and then the feature, sharing and limit settings onto the target
 * domain. It uses the rendered section components where they exist and their static SaveDomain
 * helpers otherwise, which copy from the bound domain.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls
{
    public class SmarterMail : ComponentBase, IMailDomainEditControl
    {
        #region Variables

        [Inject]
        private IMailController MailController { get; set; }
        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; }

        private MailAccountDropdown _mailAccountRef;
        private SmarterMailFeatures _featuresRef;
        private SmarterMailSharing _sharingRef;
        private SmarterMailLimits _limitsRef;

        private MailDomainUi _mailDomain;
        /// <summary>
        /// Set from the user's role on each BindDomain call. It decides both which sections render
        /// and which save path SaveDomain takes, so those two must stay in step.
        /// </summary>
        private bool _advancedSettingsVisible;

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The spinner uses sequence numbers 24 and 25, apart from those of the form below,
            // because Blazor compares render output by sequence number.
            if (_mailDomain == null)
            {
                builder.OpenComponent<Spinner>(24);
                builder.AddComponentParameter(25, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MailAccountDropdown>(0);
            builder.AddComponentParameter(1, "MailDomain", _mailDomain);
            builder.AddComponentParameter(2, "IncludeMailboxes", false);
            builder.AddComponentReferenceCapture(3, value => _mailAccountRef = (MailAccountDropdown)value);
            builder.CloseComponent();

            // For non-administrators rendering stops after the dropdown, so the section references
            // below are never captured and stay null.
            if (!_advancedSettingsVisible) return;

            builder.OpenComponent<MailFormSection>(4);
            builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize(this, "Features", null));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<SmarterMailFeatures>(7);
                childBuilder.AddComponentParameter(8, "MailDomain", _mailDomain);
                childBuilder.AddComponentParameter(9, "DisplaySettingsFor", SmarterMailVersions.SmarterMail1);
                childBuilder.AddComponentReferenceCapture(10, value => _featuresRef = (SmarterMailFeatures)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Sharing renders only for licenses other than "pro". SaveDomain uses the same license
            // test to choose between _sharingRef and the static helper.
            if (!_mailDomain.LicenseType.EqualsIgnoreCase("pro"))
            {
                builder.OpenComponent<MailFormSection>(11);
                builder.AddComponentParameter(12, "Title", LocalizationHelper.Localize(this, "Sharing", null));
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<SmarterMailSharing>(14);
                    childBuilder.AddComponentParameter(15, "MailDomain", _mailDomain);
                    childBuilder.AddComponentReferenceCapture(16, value => _sharingRef = (SmarterMailSharing)value);
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MailFormSection>(17);
            builder.AddComponentParameter(18, "Title", LocalizationHelper.Localize(this, "Limits", null));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<SmarterMailLimits>(20);
                childBuilder.AddComponentParameter(21, "MailDomain", _mailDomain);
                childBuilder.AddComponentParameter(22, "DisplaySettingsFor", SmarterMailVersions.SmarterMail1);
                childBuilder.AddComponentReferenceCapture(23, value => _limitsRef = (SmarterMailLimits)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        public async Task BindDomain(MailDomainUi mailDomain)
        {
            var currentUser = await AuthStateProvider.GetCurrentUser();
            // The role is read before _mailDomain is set, so the first render that has the domain
            // already shows the right set of sections.
            _advancedSettingsVisible = currentUser.Role == Dto.Users.UserRoleUi.Administrator;
            _mailDomain = mailDomain;
            
            StateHasChanged();
        }

        public async Task SaveDomain(MailDomainUi mailDomain)
        {
            _mailAccountRef.SaveDomain(mailDomain);
            
            if (_advancedSettingsVisible)
            {
                _featuresRef.SaveDomain(mailDomain);
                _limitsRef.SaveDomain(mailDomain);
                // An unbound _mailDomain gives null, which ?? turns into false, so the static
                // helper runs. A "pro" license also reaches the helper, because no sharing section
                // was rendered to hold a reference.
                if(!_mailDomain?.LicenseType.EqualsIgnoreCase("pro") ?? false)
                    _sharingRef.SaveDomain(mailDomain);
                else
                    SmarterMailSharing.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain);
            }
            else
            {
                // When the sections are not rendered, the static helpers copy the settings from
                // the bound domain to the target. If no domain is bound, a new MailDomainUi is
                // used as the source instead.
                SmarterMailFeatures.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain, SmarterMailVersions.SmarterMail1);
                SmarterMailSharing.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain);
                SmarterMailLimits.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain, SmarterMailVersions.SmarterMail1);
            }
            
            await Task.CompletedTask;
        }

        #endregion
    }
}
