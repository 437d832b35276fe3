/*
 * Renders checkboxes for a mail domain's global address list and sharing options, and copies those
 * six flags between domain objects. Each checkbox writes to a property of MailDomain through a
 * setter lambda, and SaveDomain copies exactly those properties into a destination domain.
 */
using System;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared
{
	public class SmarterMailSharing : ComponentBase
	{
		[Parameter]
		[EditorRequired]
		public MailDomainUi? MailDomain { get; set; }

		/// <summary>
		/// MailDomain must be set before rendering. Each AddCheckBox call uses seven sequence
		/// numbers, from start to start+6, and the spacer after it takes start+7, so the checkboxes
		/// start at 0, 8, 16, 24, 32 and 40.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			AddCheckBox(builder, 0, "IsGlobalAddressList", MailDomain!.IsGlobalAddressList, value => MailDomain!.IsGlobalAddressList = value);
			builder.AddMarkupContent(7, "\r\n\r\n");
			AddCheckBox(builder, 8, "SharedCalendars", MailDomain!.SharedCalendars, value => MailDomain!.SharedCalendars = value);
			builder.AddMarkupContent(15, "\r\n\r\n");
			AddCheckBox(builder, 16, "SharedContacts", MailDomain!.SharedContacts, value => MailDomain!.SharedContacts = value);
			builder.AddMarkupContent(23, "\r\n\r\n");
			AddCheckBox(builder, 24, "SharedFolders", MailDomain!.SharedFolders, value => MailDomain!.SharedFolders = value);
			builder.AddMarkupContent(31, "\r\n\r\n");
			AddCheckBox(builder, 32, "SharedNotes", MailDomain!.SharedNotes, value => MailDomain!.SharedNotes = value);
			builder.AddMarkupContent(39, "\r\n\r\n");
			AddCheckBox(builder, 40, "SharedTasks", MailDomain!.SharedTasks, value => MailDomain!.SharedTasks = value);
		}

		/// <summary>
		/// Puts a CheckBox labelled with the localized labelKey inside a FormGroup styled as a wide
		/// check field. The callback is bound to this component, so the component rerenders after
		/// the box changes.
		/// </summary>
		private void AddCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool isChecked, Action<bool> checkedChanged)
		{
			builder.OpenComponent<FormGroup>(sequence);
			builder.AddComponentParameter(sequence + 1, "Class", "mail-form-field-wide mail-form-check");
			builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(childBuilder =>
			{
				childBuilder.OpenComponent<CheckBox>(sequence + 3);
				childBuilder.AddComponentParameter(sequence + 4, "Label", LocalizationHelper.Localize(this, labelKey, null));
				childBuilder.AddComponentParameter(sequence + 5, "Checked", isChecked);
				childBuilder.AddComponentParameter(sequence + 6, "CheckedChanged", EventCallback.Factory.Create(this, checkedChanged));
				childBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// When MailDomain is unset, the flags of a new MailDomainUi are copied instead.
		/// </summary>
		public void SaveDomain(MailDomainUi mailDomain)
		{
			SaveDomain(MailDomain ?? new MailDomainUi(), mailDomain);
		}

		/// <summary>
		/// Returns without change if either argument is null; otherwise it overwrites all six flags
		/// on the destination.
		/// </summary>
		public static void SaveDomain(MailDomainUi? srcMailDomain, MailDomainUi? destMailDomain)
		{
			if (srcMailDomain == null || destMailDomain == null)
			{
				return;
			}

			destMailDomain.IsGlobalAddressList = srcMailDomain.IsGlobalAddressList;
			destMailDomain.SharedCalendars = srcMailDomain.SharedCalendars;
			destMailDomain.SharedContacts = srcMailDomain.SharedContacts;
			destMailDomain.SharedFolders = srcMailDomain.SharedFolders;
			destMailDomain.SharedNotes = srcMailDomain.SharedNotes;
			destMailDomain.SharedTasks = srcMailDomain.SharedTasks;
		}
	}
}
