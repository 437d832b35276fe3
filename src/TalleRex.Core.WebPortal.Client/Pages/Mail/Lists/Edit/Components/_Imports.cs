/*
 * Declares a class in the mail list editor Components namespace that derives from
 * MailEditControlBase; all of its behavior beyond an empty Execute comes from that base class.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Mail;

using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    public class _Imports : MailEditControlBase
    {
        /// <summary>
        /// Has an empty body, so calling it has no effect.
        /// </summary>
        protected void Execute()
        {
        }
    }
}
