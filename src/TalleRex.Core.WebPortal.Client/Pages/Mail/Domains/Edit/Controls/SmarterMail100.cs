/*
 * Wraps a SmarterMail60 editor and adds a DKIM section for the bound domain. BindDomain stores the
 * domain, re-renders, and waits on a TaskCompletionSource. OnAfterRender completes that task once
 * the SmarterMail60 reference has been captured, and only then does BindDomain pass the domain on
 * to that child. SaveDomain runs the child's save and then the DKIM save, in that order, on the
 * same target domain.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls
{
    public class SmarterMail100 : ComponentBase, IMailDomainEditControl
    {
        #region Variables

        private SmarterMail60 _smarterMail60Ref;
        private SmarterMailDkim _dkimRef;
        private MailDomainUi _mailDomain;
        /// <summary>
        /// Completed by OnAfterRender and replaced on each BindDomain call. Because TrySetResult is
        /// used, later renders that call it again do no harm.
        /// </summary>
        private TaskCompletionSource<bool> _renderedTcs;

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailDomain != null)
            {
                // SmarterMail60 receives no parameters here. It gets its domain only through the
                // BindDomain call made after this render.
                builder.OpenComponent<SmarterMail60>(0);
                builder.AddComponentReferenceCapture(1, value => _smarterMail60Ref = (SmarterMail60)value);
                builder.CloseComponent();

                builder.OpenComponent<MailFormSection>(2);
                builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize(this, "ManageDKIM", null));
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<SmarterMailDkim>(5);
                    childBuilder.AddComponentParameter(6, "MailDomain", _mailDomain);
                    childBuilder.AddComponentReferenceCapture(7, value => _dkimRef = (SmarterMailDkim)value);
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<Spinner>(8);
            builder.AddComponentParameter(9, "DisplayLabel", true);
            builder.CloseComponent();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (_smarterMail60Ref != null)
                _renderedTcs?.TrySetResult(true);
        }

        #endregion
        
        #region Methods

        public async Task BindDomain(MailDomainUi mailDomain)
        {
            _mailDomain = mailDomain;
            // RunContinuationsAsynchronously stops the code after await rendered.Task from running
            // inline inside OnAfterRender when TrySetResult fires.
            var rendered = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _renderedTcs = rendered;
            
            StateHasChanged();
            await rendered.Task;
            // By this point OnAfterRender has seen a non-null _smarterMail60Ref, because that is
            // the condition under which it completed the task.
            await _smarterMail60Ref.BindDomain(mailDomain);
        }

        public async Task SaveDomain(MailDomainUi mailDomain)
        {
            await _smarterMail60Ref.SaveDomain(mailDomain);
            await _dkimRef.SaveDomain(mailDomain);
        }

        #endregion
    }
}
