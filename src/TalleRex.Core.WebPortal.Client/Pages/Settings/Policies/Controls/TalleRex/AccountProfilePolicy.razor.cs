/*
 * Renders an account profile policy editor as a Blazor component: one panel of switches for which
 * profile fields are required, and one panel of default values for mail format, status, the
 * account summary letter, the two-factor provider and country. On initialization it loads the
 * account summary letter settings for UserId. If the letter is turned off, it clears the model's
 * default send flag and renders that checkbox disabled, with an error alert below it. Each input
 * writes straight back into the Model object passed in, so the parent that owns it sees the edits.
 * Nothing renders while Model is null.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public class AccountProfilePolicy : ComponentBase
{
	[Inject] IUserSettingsController UserSettingsController { get; set; }

	/// <summary>
	/// Read only in OnInitializedAsync, so a later change to this parameter does not reload the
	/// letter settings.
	/// </summary>
	[Parameter] public int UserId { get; set; }

	[Inject] IStringLocalizer<UserStatusUi> LocUserStatus { get; set; }
	[Inject] IStringLocalizer<TwoFactorProviderUi> LocTwoFactorProviders { get; set; }
	[Inject] IStringLocalizer<MailFormatUi> LocMailFormat { get; set; }
	[Inject] IStringLocalizer<AccountProfilePolicy> Loc { get; set; }
	/// <summary>
	/// Mutated in place by every input callback below rather than copied. A null value suppresses
	/// all rendering.
	/// </summary>
	[Parameter] public AccountProfilePolicyUi Model { get; set; }

	/// <summary>
	/// Built once per component instance and reused on every render, so the dropdown item arrays
	/// are not rebuilt each time.
	/// </summary>
	private readonly DropdownItem<MailFormatUi>[] _mailFormatList = EnumExtensions.GetDropdownItems<MailFormatUi>();
	private readonly DropdownItem<UserStatusUi>[] _statusList = EnumExtensions.GetDropdownItems<UserStatusUi>();
	private readonly DropdownItem<TwoFactorProviderUi>[] _twoFactorProviderList = EnumExtensions.GetDropdownItems<TwoFactorProviderUi>();

	protected override async Task OnInitializedAsync()
	{
		// Runs once per component instance. When the controller returns null, the disabled flag
		// keeps its default of false and the checkbox stays enabled.
		var sea = await UserSettingsController.GetAccountSummaryLetterSettings(UserId);

		if (sea != null)
		{
			_accountSummaryEmailDisabled = !sea.EnableLetter;
		}

		// Clearing the default here keeps a disabled checkbox from holding true. This happens only
		// once, and only if Model was already supplied at initialization.
		if (_accountSummaryEmailDisabled && Model != null)
		{
			Model.DefaultSendAccountSummaryLetter = false;
		}
	}

	/// <summary>
	/// Hand-built render tree. Each sequence number must stay fixed for its call site so the
	/// renderer can diff frames between renders. Gaps such as 18 and 19 are allowed, but the
	/// numbers must not be computed at run time.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		if (Model != null)
		{
			__builder.OpenComponent<Panel>(0);
			__builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<AccountProfilePolicy>(this, "Section_FieldsType"));
			__builder.AddAttribute(2, "ChildContent", new RenderFragment(builder =>
			{
				builder.OpenElement(3, "div");
				builder.AddAttribute(4, "class", "fields-type-grid-container");

				// Each field passes its own outer sequence number. The setter lambda targets the
				// matching Model property, so toggling a switch writes only that field.
				AddRequiredSwitch(builder, 5, "FirstName", Model.FirstNameRequired, value => Model.FirstNameRequired = value);
				AddRequiredSwitch(builder, 6, "LastName", Model.LastNameRequired, value => Model.LastNameRequired = value);
				AddRequiredSwitch(builder, 7, "SubscriberNumber", Model.SubscriberNumberRequired, value => Model.SubscriberNumberRequired = value);
				AddRequiredSwitch(builder, 8, "CompanyName", Model.CompanyNameRequired, value => Model.CompanyNameRequired = value);
				AddRequiredSwitch(builder, 9, "SecondaryEmail", Model.SecondaryEmailRequired, value => Model.SecondaryEmailRequired = value);
				AddRequiredSwitch(builder, 10, "Address", Model.AddressRequired, value => Model.AddressRequired = value);
				AddRequiredSwitch(builder, 11, "City", Model.CityRequired, value => Model.CityRequired = value);
				AddRequiredSwitch(builder, 12, "Country", Model.CountryRequired, value => Model.CountryRequired = value);
				AddRequiredSwitch(builder, 13, "State", Model.StateRequired, value => Model.StateRequired = value);
				AddRequiredSwitch(builder, 14, "Zip", Model.ZipRequired, value => Model.ZipRequired = value);
				AddRequiredSwitch(builder, 15, "PrimaryPhone", Model.PrimaryPhoneRequired, value => Model.PrimaryPhoneRequired = value);
				AddRequiredSwitch(builder, 16, "MobilePhone", Model.MobilePhoneRequired, value => Model.MobilePhoneRequired = value);
				AddRequiredSwitch(builder, 17, "Fax", Model.FaxRequired, value => Model.FaxRequired = value);

				builder.CloseElement();
			}));
			__builder.CloseComponent();

			__builder.OpenComponent<Panel>(20);
			__builder.AddComponentParameter(21, "Title", LocalizationHelper.Localize<AccountProfilePolicy>(this, "Section_DefaultFields"));
			__builder.AddAttribute(22, "ChildContent", new RenderFragment(builder =>
			{
				builder.OpenComponent<EditorWithLabel>(23);
				builder.AddComponentParameter(24, "Label", Loc["MailFormat"].Value);
				builder.AddAttribute(25, "ChildContent", new RenderFragment(inner =>
				{
					inner.OpenComponent<SelectInput<MailFormatUi>>(26);
					inner.AddComponentParameter(27, "Items", _mailFormatList);
					inner.AddComponentParameter(28, "Value", Model.DefaultMailFormat);
					// Passing this as the receiver makes Blazor re-render this component after the
					// callback, so the select shows the newly chosen value.
					inner.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<MailFormatUi>(this, value => Model.DefaultMailFormat = value));
					inner.CloseComponent();
				}));
				builder.CloseComponent();

				builder.OpenComponent<EditorWithLabel>(30);
				builder.AddComponentParameter(31, "Label", Loc["Status"].Value);
				builder.AddAttribute(32, "ChildContent", new RenderFragment(inner =>
				{
					inner.OpenComponent<SelectInput<UserStatusUi>>(33);
					inner.AddComponentParameter(34, "Items", _statusList);
					inner.AddComponentParameter(35, "Value", Model.DefaultStatus);
					inner.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<UserStatusUi>(this, value => Model.DefaultStatus = value));
					inner.CloseComponent();
				}));
				builder.CloseComponent();

				builder.OpenComponent<EditorWithLabel>(37);
				builder.AddComponentParameter(38, "Label", Loc["SendAccountSummaryLetter"].Value);
				builder.AddAttribute(39, "ChildContent", new RenderFragment(inner =>
				{
					inner.OpenComponent<CheckBox>(40);
					// True only when the loaded settings reported the letter as not enabled. The
					// user then cannot re-check the default that initialization cleared.
					inner.AddComponentParameter(41, "Disabled", _accountSummaryEmailDisabled);
					inner.AddComponentParameter(42, "Checked", Model.DefaultSendAccountSummaryLetter);
					inner.AddComponentParameter(43, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.DefaultSendAccountSummaryLetter = value));
					inner.CloseComponent();
				}));
				builder.CloseComponent();

				// Shown under the same condition that disables the checkbox, so the alert text
				// explains why the checkbox cannot be changed.
				if (_accountSummaryEmailDisabled)
				{
					builder.OpenComponent<Alert>(44);
					builder.AddComponentParameter(45, "Style", AlertStyle.Error);
					builder.AddAttribute(46, "ChildContent", new RenderFragment(inner =>
					{
						inner.AddContent(47, Loc["EnableAccountSummaryLetter"].Value);
					}));
					builder.CloseComponent();
				}

				// The two-factor provider select sits inside a collapsible panel. Its Header and
				// Body are passed as separate render fragments.
				builder.OpenComponent<CollapsedPanel>(48);
				builder.AddAttribute(49, "Header", new RenderFragment(inner =>
				{
					inner.AddContent(50, Loc["TwoFactorAuthentication"].Value);
				}));
				builder.AddAttribute(51, "Body", new RenderFragment(inner =>
				{
					inner.OpenComponent<EditorWithLabel>(52);
					inner.AddComponentParameter(53, "Label", Loc["TwoFactorProvider"].Value);
					inner.AddAttribute(54, "ChildContent", new RenderFragment(editor =>
					{
						editor.OpenComponent<SelectInput<TwoFactorProviderUi>>(55);
						editor.AddComponentParameter(56, "Items", _twoFactorProviderList);
						editor.AddComponentParameter(57, "Value", Model.DefaultTwoFactorProvider);
						editor.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<TwoFactorProviderUi>(this, value => Model.DefaultTwoFactorProvider = value));
						editor.CloseComponent();
					}));
					inner.CloseComponent();
				}));
				builder.CloseComponent();

				builder.OpenComponent<EditorWithLabel>(59);
				builder.AddComponentParameter(60, "Label", Loc["Country"].Value);
				builder.AddAttribute(61, "ChildContent", new RenderFragment(inner =>
				{
					inner.OpenComponent<CountrySelector>(62);
					inner.AddComponentParameter(63, "Country", Model.DefaultCountry);
					// Replaces Model.DefaultCountry with whatever CountryUi value the selector
					// raises.
					inner.AddComponentParameter(64, "CountryChanged", EventCallback.Factory.Create<CountryUi>(this, value => Model.DefaultCountry = value));
					inner.CloseComponent();
				}));
				builder.CloseComponent();
			}));
			__builder.CloseComponent();
		}
	}

	/// <summary>
	/// Emits a localized label div, a space, and an OptionalMandatorySwitch bound to one boolean.
	/// The region restarts sequence numbering at 0, so these frames cannot clash with the caller's
	/// numbers. Each call stays distinct through the sequence the caller supplies; for example,
	/// FirstName uses 5 and LastName uses 6.
	/// </summary>
	private void AddRequiredSwitch(RenderTreeBuilder builder, int sequence, string key, bool value, Action<bool> valueChanged)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddContent(1, Loc[key].Value);
		builder.CloseElement();
		builder.AddContent(2, " ");
		builder.OpenComponent<OptionalMandatorySwitch>(3);
		builder.AddComponentParameter(4, "Value", value);
		// valueChanged is wrapped with this as the receiver, so the switch change updates the
		// Model field and then re-renders this component.
		builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Defaults to false and is set only in OnInitializedAsync. Both the checkbox's Disabled state
	/// and the alert read it.
	/// </summary>
	private bool _accountSummaryEmailDisabled;
}
