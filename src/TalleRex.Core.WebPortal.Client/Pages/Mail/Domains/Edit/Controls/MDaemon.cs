/*
 * Shows a spinner until a mail domain is bound, then renders one MailAccountDropdown for that
 * domain with IncludeAbuse set, and keeps a reference to it. BindDomain stores the domain and
 * requests a re-render. SaveDomain only forwards the target domain to the captured dropdown, so it
 * needs BindDomain and the render after it to have run first.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls
{
    public class MDaemon : ComponentBase, IMailDomainEditControl
    {
        #region Variables

        private MailAccountDropdown _mailAccountRef;

        private MailDomainUi _mailDomain;

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailDomain != null)
            {
                builder.OpenComponent<MailAccountDropdown>(0);
                builder.AddComponentParameter(1, "MailDomain", _mailDomain);
                builder.AddComponentParameter(2, "IncludeAbuse", true);
                // The renderer assigns this reference after the dropdown has been built, not while
                // this method runs; until then _mailAccountRef stays null.
                builder.AddComponentReferenceCapture(3, value => _mailAccountRef = (MailAccountDropdown)value);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
        }

        #endregion

        #region Methods

        public async Task BindDomain(MailDomainUi mailDomain)
        {
            _mailDomain = mailDomain;
            StateHasChanged();
            await Task.CompletedTask;
        }

        public async Task SaveDomain(MailDomainUi mailDomain)
        {
            _mailAccountRef.SaveDomain(mailDomain);
            await Task.CompletedTask;
        }

        #endregion
    }
}
