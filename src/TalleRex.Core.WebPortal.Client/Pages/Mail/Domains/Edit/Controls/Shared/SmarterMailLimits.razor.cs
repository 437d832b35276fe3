/*
 * Renders editors for a mail domain's numeric limits and copies those limits between domain
 * objects. BuildRenderTree emits one labelled number input per limit, each bound to a property of
 * MailDomain through a setter lambda, so edits change that object in place. The POP retrieval
 * count is shown and saved only when DisplaySettingsFor includes the Version70 flag, and
 * SaveDomain copies the same set of fields into a destination domain.
 */
#pragma warning disable BL0005
using System;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared
{
	public class SmarterMailLimits : ComponentBase
	{
		[Parameter]
		[EditorRequired]
		public MailDomainUi? MailDomain { get; set; }

		[Parameter]
		[EditorRequired]
		public SmarterMailVersions DisplaySettingsFor { get; set; }

		/// <summary>
		/// MailDomain must be set before rendering, since every editor dereferences it. Each
		/// AddNumberEditor call takes eight sequence numbers, from start to start+7, so the spacer
		/// after it takes start+8: the first editor uses 0 to 7, its spacer 8, and the next editor
		/// starts at 9. Each new editor needs its own unused range.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			AddNumberEditor(builder, 0, "MaxDomainSizeInMB", MailDomain!.MaxDomainSizeInMB, value => MailDomain!.MaxDomainSizeInMB = value);
			builder.AddMarkupContent(8, "\r\n\r\n");
			AddNumberEditor(builder, 9, "MaxDomainAliases", MailDomain!.MaxDomainAliases, value => MailDomain!.MaxDomainAliases = value);
			builder.AddMarkupContent(17, "\r\n\r\n");
			AddNumberEditor(builder, 18, "MaxDomainUsers", MailDomain!.MaxDomainUsers, value => MailDomain!.MaxDomainUsers = value);
			builder.AddMarkupContent(26, "\r\n\r\n");
			AddNumberEditor(builder, 27, "MaxAliases", MailDomain!.MaxAliases, value => MailDomain!.MaxAliases = value);
			builder.AddMarkupContent(35, "\r\n\r\n");
			AddNumberEditor(builder, 36, "MaxLists", MailDomain!.MaxLists, value => MailDomain!.MaxLists = value);

			// A null PopRetreivalAccounts shows as 0 through GetValueOrDefault. The range 44 to 51
			// stays reserved whether or not this editor renders.
			if (DisplaySettingsFor.HasFlag(SmarterMailVersions.Version70))
			{
				AddNumberEditor(builder, 44, "PopRetreivalAccounts", MailDomain!.PopRetreivalAccounts.GetValueOrDefault(), value => MailDomain!.PopRetreivalAccounts = value);
			}

			AddNumberEditor(builder, 52, "MaxMessageSize", MailDomain!.MaxMessageSize, value => MailDomain!.MaxMessageSize = value);
			builder.AddMarkupContent(60, "\r\n\r\n");
			AddNumberEditor(builder, 61, "MaxRecipients", MailDomain!.MaxRecipients, value => MailDomain!.MaxRecipients = value);
		}

		/// <summary>
		/// Wraps a NumberInput&lt;int&gt; limited to 0 through int.MaxValue in an EditorWithLabel
		/// labelled with the localized labelKey. The callback is created on this component, so the
		/// component rerenders after each change.
		/// </summary>
		private void AddNumberEditor(RenderTreeBuilder builder, int sequence, string labelKey, int value, Action<int> valueChanged)
		{
			builder.OpenComponent<EditorWithLabel>(sequence);
			builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize(this, labelKey, null));
			builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(childBuilder =>
			{
				childBuilder.OpenComponent<NumberInput<int>>(sequence + 3);
				childBuilder.AddComponentParameter(sequence + 4, "Min", 0);
				childBuilder.AddComponentParameter(sequence + 5, "Max", int.MaxValue);
				childBuilder.AddComponentParameter(sequence + 6, "Value", value);
				childBuilder.AddComponentParameter(sequence + 7, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
				childBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// When MailDomain is unset, the values of a new MailDomainUi are copied instead.
		/// </summary>
		public void SaveDomain(MailDomainUi mailDomain)
		{
			SaveDomain(MailDomain ?? new MailDomainUi(), mailDomain, DisplaySettingsFor);
		}

		/// <summary>
		/// Does nothing if either side is null. Without Version70 the destination keeps its
		/// PopRetreivalAccounts; with it, a null source count is stored as 0.
		/// </summary>
		public static void SaveDomain(MailDomainUi? srcMailDomain, MailDomainUi? destMailDomain, SmarterMailVersions settingsForVersions)
		{
			if (srcMailDomain == null || destMailDomain == null)
			{
				return;
			}

			destMailDomain.MaxDomainSizeInMB = srcMailDomain.MaxDomainSizeInMB;
			destMailDomain.MaxDomainAliases = srcMailDomain.MaxDomainAliases;
			destMailDomain.MaxDomainUsers = srcMailDomain.MaxDomainUsers;
			destMailDomain.MaxAliases = srcMailDomain.MaxAliases;
			destMailDomain.MaxLists = srcMailDomain.MaxLists;
			if (settingsForVersions.HasFlag(SmarterMailVersions.Version70))
			{
				destMailDomain.PopRetreivalAccounts = srcMailDomain.PopRetreivalAccounts ?? 0;
			}

			destMailDomain.MaxMessageSize = srcMailDomain.MaxMessageSize;
			destMailDomain.MaxRecipients = srcMailDomain.MaxRecipients;
		}
	}
}
