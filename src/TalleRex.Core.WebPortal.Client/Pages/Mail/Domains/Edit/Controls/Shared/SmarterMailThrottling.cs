using System;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared
{
	/// <summary>
	/// Form section for a mail domain's per-hour limits (messages, bandwidth, bounces received), each
	/// with the checkbox that turns it on.
	/// </summary>
	public class SmarterMailThrottling : ComponentBase
	{
		[Parameter]
		[EditorRequired]
		public MailDomainUi? MailDomain { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Each limit reserves fifteen sequence numbers (base to base+14).
			AddLimit(builder, 0, "MessagesPerHour", MailDomain!.MessagesPerHourEnabled, value => MailDomain!.MessagesPerHourEnabled = value,
				MailDomain!.MessagesPerHour, value => MailDomain!.MessagesPerHour = value);
			AddLimit(builder, 15, "BandwidthPerHour", MailDomain!.BandwidthPerHourEnabled, value => MailDomain!.BandwidthPerHourEnabled = value,
				MailDomain!.BandwidthPerHour, value => MailDomain!.BandwidthPerHour = value);
			AddLimit(builder, 30, "BouncesReceivedPerHour", MailDomain!.BouncesPerHourEnabled, value => MailDomain!.BouncesPerHourEnabled = value,
				MailDomain!.BouncesReceivedPerHour, value => MailDomain!.BouncesReceivedPerHour = value);
		}

		/// <summary>
		/// Renders the Enabled checkbox of one limit and, beside it, a NumberInput (0 through int.MaxValue)
		/// for the limit, disabled while the checkbox is off; a null value is shown as 0.
		/// </summary>
		private void AddLimit(RenderTreeBuilder builder, int sequence, string labelKey, bool? enabled, Action<bool> enabledChanged, int? value, Action<int> valueChanged)
		{
			builder.OpenComponent<FormGroup>(sequence);
			builder.AddComponentParameter(sequence + 1, "Class", "mail-form-field-wide mail-form-check");
			builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(childBuilder =>
			{
				childBuilder.OpenComponent<CheckBox>(sequence + 3);
				childBuilder.AddComponentParameter(sequence + 4, "Label", LocalizationHelper.Localize(this, labelKey + "Enabled", null));
				childBuilder.AddComponentParameter(sequence + 5, "Checked", enabled ?? false);
				childBuilder.AddComponentParameter(sequence + 6, "CheckedChanged", EventCallback.Factory.Create(this, enabledChanged));
				childBuilder.CloseComponent();
			}));
			builder.CloseComponent();
			builder.OpenComponent<EditorWithLabel>(sequence + 7);
			builder.AddComponentParameter(sequence + 8, "Label", LocalizationHelper.Localize(this, labelKey, null));
			builder.AddAttribute(sequence + 9, "ChildContent", (RenderFragment)(childBuilder =>
			{
				childBuilder.OpenComponent<NumberInput<int>>(sequence + 10);
				childBuilder.AddComponentParameter(sequence + 11, "Min", 0);
				childBuilder.AddComponentParameter(sequence + 12, "Value", value.GetValueOrDefault());
				childBuilder.AddComponentParameter(sequence + 13, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
				childBuilder.AddComponentParameter(sequence + 14, "Disabled", enabled != true);
				childBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		public void SaveDomain(MailDomainUi mailDomain)
		{
			SaveDomain(MailDomain ?? new MailDomainUi(), mailDomain);
		}

		public static void SaveDomain(MailDomainUi? srcMailDomain, MailDomainUi? destMailDomain)
		{
			if (srcMailDomain == null || destMailDomain == null)
			{
				return;
			}

			destMailDomain.MessagesPerHour = srcMailDomain.MessagesPerHour;
			destMailDomain.MessagesPerHourEnabled = srcMailDomain.MessagesPerHourEnabled;
			destMailDomain.BandwidthPerHour = srcMailDomain.BandwidthPerHour;
			destMailDomain.BandwidthPerHourEnabled = srcMailDomain.BandwidthPerHourEnabled;
			destMailDomain.BouncesReceivedPerHour = srcMailDomain.BouncesReceivedPerHour;
			destMailDomain.BouncesPerHourEnabled = srcMailDomain.BouncesPerHourEnabled;
		}
	}
}
