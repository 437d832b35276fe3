/*
 * Edits the mail-domain settings for this server type: a MailAccountDropdown with postmaster and
 * abuse entries, two smart-host checkboxes, and a redirection-hosts text box with a hint. Only a
 * spinner renders until BindDomain supplies a domain. The checkboxes and the text box write their
 * changes straight into the bound _mailDomain object. SaveDomain then lets the dropdown write its
 * choice to the target domain and copies those three fields from the bound object to it.
 * SaveDomain therefore depends on BindDomain and a later render having run first.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls
{
    public class MailEnable : ComponentBase, IMailDomainEditControl
    {
        #region Variables

        private MailAccountDropdown _mailAccountRef;

        /// <summary>
        /// The domain passed to BindDomain. It is both the source of the rendered values and the
        /// object that the input callbacks change.
        /// </summary>
        private MailDomainUi _mailDomain;

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailDomain != null)
            {
                builder.OpenComponent<MailAccountDropdown>(0);
                builder.AddComponentParameter(1, "MailDomain", _mailDomain);
                builder.AddComponentParameter(2, "IncludePostmaster", true);
                builder.AddComponentParameter(3, "IncludeAbuse", true);
                builder.AddComponentReferenceCapture(4, value => _mailAccountRef = (MailAccountDropdown)value);
                builder.CloseComponent();

                builder.OpenComponent<FormGroup>(5);
                builder.AddComponentParameter(6, "Class", "mail-form-field-wide mail-form-check");
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<CheckBox>(8);
                    // A null SmartHostEnabled shows as unchecked. SaveDomain uses the same
                    // null-to-false rule, so a null value the user never touched is saved as
                    // false.
                    childBuilder.AddComponentParameter(9, "Checked", _mailDomain.SmartHostEnabled ?? false);
                    childBuilder.AddComponentParameter(10, "Label", LocalizationHelper.Localize(this, "SmartHostEnabled", null));
                    childBuilder.AddComponentParameter(11, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(this, value => { _mailDomain.SmartHostEnabled = value; }));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<FormGroup>(12);
                builder.AddComponentParameter(13, "Class", "mail-form-field-wide mail-form-check");
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<CheckBox>(15);
                    childBuilder.AddComponentParameter(16, "Checked", _mailDomain.SmartHostAuth ?? false);
                    childBuilder.AddComponentParameter(17, "Label", LocalizationHelper.Localize(this, "SmartHostAuth", null));
                    childBuilder.AddComponentParameter(18, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(this, value => { _mailDomain.SmartHostAuth = value; }));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabel>(19);
                builder.AddComponentParameter(20, "Class", "mail-form-field-wide");
                builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize(this, "RedirectionHosts", null));
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<TextInput<string>>(23);
                    // The redirection hosts are edited as one string. Nothing here splits or
                    // checks it, and SaveDomain copies it to the target as entered.
                    childBuilder.AddComponentParameter(24, "Value", _mailDomain.RedirectionHosts);
                    childBuilder.AddComponentParameter(25, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => { _mailDomain.RedirectionHosts = value; }));
                    childBuilder.CloseComponent();

                    childBuilder.OpenElement(27, "span");
                    childBuilder.AddAttribute(28, "class", "mail-form-hint");
                    childBuilder.AddContent(29, LocalizationHelper.Localize(this, "Note", null));
                    childBuilder.CloseElement();
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<Spinner>(30);
            builder.AddComponentParameter(31, "DisplayLabel", true);
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        public async Task BindDomain(MailDomainUi mailDomain)
        {
            // The domain is stored before the re-render is requested, so the next render sees a
            // non-null _mailDomain and replaces the spinner with the form.
            _mailDomain = mailDomain;
            await Task.CompletedTask;
            StateHasChanged();
        }

        public async Task SaveDomain(MailDomainUi mailDomain)
        {
            // Nothing is copied when no domain has been bound or the target is null. In that case
            // the target keeps its current values.
            if (_mailDomain == null || mailDomain == null) return;
            
            // The dropdown writes its account choice first. The smart-host flags are then copied
            // with null mapped to false. For example, bound values SmartHostEnabled true and
            // SmartHostAuth null end up on the target as true and false.
            _mailAccountRef.SaveDomain(mailDomain);
            mailDomain.SmartHostEnabled = _mailDomain.SmartHostEnabled ?? false;
            mailDomain.SmartHostAuth = _mailDomain.SmartHostAuth ?? false;
            mailDomain.RedirectionHosts = _mailDomain.RedirectionHosts;
            await Task.CompletedTask;
        }

        #endregion
    }
}
