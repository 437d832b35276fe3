/*
 * Declares an empty component class derived from MailEditControlBase that adds no members,
 * parameters or rendering of its own.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;
public class _Imports : MailEditControlBase
{
}
