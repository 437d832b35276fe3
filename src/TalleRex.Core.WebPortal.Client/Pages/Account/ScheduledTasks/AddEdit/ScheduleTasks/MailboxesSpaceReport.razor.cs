/*
 * Renders the settings form for the mailboxes-space report schedule task and converts between its
 * six stored parameters and the form's fields. SetParameters fills the private fields from the
 * incoming parameter array. BuildRenderTree binds each field to an input whose change callback
 * writes straight back to that field. GetParameters packs the fields into a new array under the
 * same keys. Validate checks the thresholds and stores its result in _validationResult, so the
 * danger alert above the inputs appears only after a Validate call has failed and goes away once a
 * later call passes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class MailboxesSpaceReport : ScheduleTaskBase
{
	/// <summary>
	/// These are the keys under which each value is read in SetParameters and written in
	/// GetParameters; the same constant is used on both sides, so a value round-trips only while
	/// its key stays unchanged.
	/// </summary>
	private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
	private const string IncludeAllMailboxes = "INCLUDE_ALL_MAILBOXES";
	private const string UsageThreshold = "USAGE_THRESHOLD";
	private const string EnableCreatingConnectwiseTickets = "ENABLE_CREATING_CONNECTWISE_TICKETS";
	private const string AutoCloseThreshold = "AUTO_CLOSE_THRESHOLD";
	private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";

	public override string TaskId { get; } = "SCHEDULE_TASK_MAILBOXES_SPACE_REPORT";
	public override bool AllowSetParrametersForNewSchedule { get; } = true;

	private string _emailAddressToNotify;
	private bool _includeAllMailboxes;
	private int _usageThreshold;
	private bool _enableCreatingConnectwiseTickets;
	private int _autoCloseThreshold;
	private bool _skipAfterHours;
	/// <summary>
	/// Starts true so that no alert shows before the first Validate call; only Validate changes it
	/// afterwards.
	/// </summary>
	private bool _validationResult = true;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The alert is emitted first, so it sits above all inputs; its sequence numbers stay fixed
		// whether or not it renders, which keeps Blazor's diffing of the rest of the tree stable.
		if (!_validationResult)
		{
			builder.OpenComponent<Alert>(0);
			builder.AddComponentParameter(1, "Style", AlertStyle.Danger);
			builder.AddComponentParameter(2, "Class", "mb-3");
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
			{
				content.AddContent(4, LocalizationHelper.Localize<MailboxesSpaceReport>(this, "ThresholdsValidationMessage"));
			}));
			builder.CloseComponent();
		}

		builder.OpenComponent<EditorWithLabel>(5);
		builder.AddComponentParameter(6, "Label", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "EmailAddressToNotify"));
		builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TextInput<string>>(8);
			content.AddComponentParameter(9, "Value", _emailAddressToNotify);
			// Each callback is created with this as its receiver, so Blazor re-renders the
			// component after the field is assigned; that is how ticking the include-all box
			// disables the usage threshold input right away.
			content.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<FormGroup>(12);
		builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(14);
			content.AddComponentParameter(15, "Label", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "IncludeAllMailboxes"));
			content.AddComponentParameter(16, "Checked", _includeAllMailboxes);
			content.AddComponentParameter(17, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _includeAllMailboxes = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<FormGroup>(19);
		builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(21);
			content.AddComponentParameter(22, "Label", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "EnableCreatingConnectwiseTickets"));
			content.AddComponentParameter(23, "Checked", _enableCreatingConnectwiseTickets);
			content.AddComponentParameter(24, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _enableCreatingConnectwiseTickets = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<FormGroup>(26);
		builder.AddComponentParameter(27, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<CheckBox>(28);
			content.AddComponentParameter(29, "Label", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "SkipAfterHours"));
			content.AddComponentParameter(30, "Checked", _skipAfterHours);
			content.AddComponentParameter(31, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _skipAfterHours = value));
			content.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<EditorWithLabel>(33);
		builder.AddComponentParameter(34, "Label", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "UsageThreshold"));
		builder.AddComponentParameter(35, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TrailingTextWrapper>(36);
			content.AddComponentParameter(37, "Text", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "PercentSign"));
			content.AddComponentParameter(38, "ChildContent", (RenderFragment)(inner =>
			{
				inner.OpenComponent<NumberInput<int>>(39);
				// While all mailboxes are included the usage threshold can't be edited, but its
				// last value is still written by GetParameters and still compared by Validate.
				inner.AddComponentParameter(40, "Disabled", _includeAllMailboxes);
				inner.AddComponentParameter(41, "Value", _usageThreshold);
				inner.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _usageThreshold = value));
				inner.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<EditorWithLabel>(44);
		builder.AddComponentParameter(45, "Label", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "AutoCloseThreshold"));
		builder.AddComponentParameter(46, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<TrailingTextWrapper>(47);
			content.AddComponentParameter(48, "Text", LocalizationHelper.Localize<MailboxesSpaceReport>(this, "PercentSign"));
			content.AddComponentParameter(49, "ChildContent", (RenderFragment)(inner =>
			{
				inner.OpenComponent<NumberInput<int>>(50);
				inner.AddComponentParameter(51, "Value", _autoCloseThreshold);
				inner.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _autoCloseThreshold = value));
				inner.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// The base call runs before the fields are filled by key, and StateHasChanged then requests a
	/// re-render so the inputs show the loaded values instead of the previous ones.
	/// </summary>
	public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
	{
		base.SetParameters(parameters);
		_emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
		_includeAllMailboxes = SetBooleanParameter(IncludeAllMailboxes);
		_usageThreshold = SetIntegerParameter(UsageThreshold);
		_enableCreatingConnectwiseTickets = SetBooleanParameter(EnableCreatingConnectwiseTickets);
		_autoCloseThreshold = SetIntegerParameter(AutoCloseThreshold);
		_skipAfterHours = SetBooleanParameter(SkipAfterHours);

		StateHasChanged();
	}

	public override ScheduleTaskParameterInfoUi[] GetParameters()
	{
		var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
		var includeAllMailboxes = GetParameter(_includeAllMailboxes, IncludeAllMailboxes);
		var usageThreshold = GetParameter(_usageThreshold, UsageThreshold);
		var enableCreatingConnectwiseTickets = GetParameter(_enableCreatingConnectwiseTickets, EnableCreatingConnectwiseTickets);
		var autoCloseThreshold = GetParameter(_autoCloseThreshold, AutoCloseThreshold);
		var skipAfterHours = GetParameter(_skipAfterHours, SkipAfterHours);
		// The array order differs from the field order: the auto-close threshold comes before the
		// ticket-creation flag here.
		return new[] { emailAddressToNotify, includeAllMailboxes, usageThreshold, autoCloseThreshold, enableCreatingConnectwiseTickets, skipAfterHours };
	}
	public override bool Validate()
	{
		_validationResult = base.Validate();
		// Passes only when base validation passes and the usage threshold is strictly above the
		// auto-close threshold. For example, 90 and 80 pass, while 80 and 80 fail. A failed base
		// check skips the comparison entirely.
		_validationResult = _validationResult && _usageThreshold > _autoCloseThreshold;
		// Re-renders so the alert appears or disappears to match the new result.
		StateHasChanged();
		return _validationResult;
	}
}
