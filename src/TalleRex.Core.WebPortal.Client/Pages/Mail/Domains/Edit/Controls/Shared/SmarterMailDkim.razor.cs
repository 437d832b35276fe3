/*
 * Shows a DKIM enable checkbox for a mail domain and, for a domain already DKIM-enabled, the
 * read-only DNS record name and key fetched from the mail controller at initialization. The
 * checkbox only updates a local flag. SaveDomain then turns signing on or off through the
 * controller and shows any error as a toast.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared
{
    public class SmarterMailDkim : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private IMailController MailController { get; set; } = default!;

        [Parameter]
        [EditorRequired]
        public MailDomainUi MailDomain { get; set; } = default!;

        /// <summary>
        /// Checkbox state, seeded from MailDomain.EnableDkim and afterwards changed only by the
        /// user; SaveDomain reads it.
        /// </summary>
        private bool _enableDkim;
        private string? _dkimRecordName;
        /// <summary>
        /// Stays null unless the fetched certificate parses, which keeps the record fields hidden.
        /// </summary>
        private string _dkimCertValue = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Class", "mail-form-field-wide mail-form-check");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<CheckBox>(3);
                content.AddComponentParameter(4, "Label", this.Localize("EnableDKIM"));
                content.AddComponentParameter(5, "Checked", _enableDkim);
                content.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _enableDkim = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // Tests the loaded MailDomain flag, not the checkbox, so ticking or unticking the box
            // does not show or hide these fields.
            if (MailDomain.EnableDkim && !string.IsNullOrEmpty(_dkimCertValue))
            {
                builder.OpenComponent<EditorWithLabel>(7);
                builder.AddComponentParameter(8, "Class", "mail-form-field-wide");
                builder.AddComponentParameter(9, "Label", this.Localize("DKIMRecordName"));
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TextInput<string>>(11);
                    content.AddComponentParameter(12, "Value", _dkimRecordName);
                    content.AddComponentParameter(13, "ReadOnly", true);
                    content.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabel>(15);
                builder.AddComponentParameter(16, "Class", "mail-form-field-wide");
                builder.AddComponentParameter(17, "Label", this.Localize("DKIMRecordKey"));
                builder.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TextAreaInput>(19);
                    content.AddComponentParameter(20, "Value", _dkimCertValue);
                    content.AddComponentParameter(21, "Rows", (int?)4);
                    content.AddComponentParameter(22, "readonly", "readonly");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            if (MailDomain.EnableDkim)
            {
                // Fetched only for domains already enabled, so no call is made when there is no
                // key to show.
                string cert = await MailController.GetDkimCert(MailDomain.Id);
                // The result is expected as two parts joined by "|-|": a record name prefix and
                // the key. For "s1|-|KEYDATA" the name becomes "s1._domainkey" and the value
                // becomes "KEYDATA". Any other part count, including a missing separator, leaves
                // both fields unset.
                var sp = cert.Split("|-|");
                if (sp.Length == 2)
                {
                    _dkimRecordName = sp[0] + "._domainkey";
                    _dkimCertValue = sp[1];
                }
            }

            _enableDkim = MailDomain.EnableDkim;

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Always calls the controller with the checkbox state, even when it is unchanged, and does
        /// nothing for null input. Returning after enabling keeps the disable call from also
        /// running. Any exception from either call is caught and reported through
        /// ErrorHelper.ToastError instead of propagating.
        /// </summary>
        public async Task SaveDomain(MailDomainUi? mailDomain)
        {
            if (mailDomain is null) { return; }

            try
            {
                if (_enableDkim)
                {
                    await MailController.EnableDkimSigning(mailDomain.Id, mailDomain.PackageId);
                    return;
                }

                await MailController.DisableDkimSigning(mailDomain.Id, mailDomain.PackageId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }
    }
}
