/*
 * Renders the settings form for one kind of scheduled task, the devices report, and converts
 * between its inputs and a flat array of keyed parameters. Saved values arrive through
 * SetParameters, which copies each keyed entry into a private field and then requests a re-render.
 * BuildRenderTree binds every field to an input whose change callback writes the field back.
 * GetParameters turns the same fields into 33 keyed entries again. The ALL checkbox decides on
 * each render whether a block of 19 filter inputs is drawn, but it never changes what is loaded or
 * saved. Notification group ids are edited through NotificationGroupIds, which is not among the
 * entries built here.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Settings form for the devices report task. Each private field is bound to one input and
/// round-trips through SetParameters and GetParameters under the key constant of the same stem.
/// </summary>
public class DevicesReport : ScheduleTaskBase
{
	#region Constants

	/// <summary>
	/// These key strings are what the stored task parameters are looked up by. Renaming one means
	/// existing saved tasks no longer load that setting.
	/// </summary>
	private const string Email = "EMAIL";
	/// <summary>
	/// Each key in this group maps to exactly one field and is used once in SetParameters and once
	/// in GetParameters. If one key string were given to two fields, both would load from and save
	/// to the same stored entry.
	/// </summary>
	private const string Subject = "SUBJECT";
	private const string AdditionalText = "ADDITIONAL_TEXT";
	private const string ShowDriveInfo = "SHOW_DRIVE_INFO";
	/// <summary>
	/// DEVICE_UNKNOWN_LOCATIONS and SHOW_DRIVE_INFO hold booleans, while EMAIL, SUBJECT and
	/// ADDITIONAL_TEXT are read and written as strings. The helper picked in SetParameters has to
	/// match the field type, or the assignment will not compile.
	/// </summary>
	private const string DeviceUnknownLocations = "DEVICE_UNKNOWN_LOCATIONS";

	/// <summary>
	/// ALL is the key behind the checkbox that hides the filter block in BuildRenderTree. It is
	/// stored like any other boolean, so a task saved with ALL set to true reopens with that block
	/// hidden.
	/// </summary>
	private const string All = "ALL";
	private const string OnlineDevices = "ONLINE_DEVICES";
	private const string OfflineDevices = "OFFLINE_DEVICES";
	private const string OrphanedDevices = "ORPHANED_DEVICES";
	private const string AgentsNotUpToDate = "AGENTS_NOT_UPTODATE";
	private const string LowDriveSpace = "LOW_DRIVE_SPACE";
	private const string FirewallNotOptimal = "FIREWALL_NOT_OPTIMAL";
	private const string AntiVirusNotOptimal = "ANTIVIRUS_NOT_OPTIMAL";
	private const string MissingUpdates = "MISSING_UPDATES";
	private const string NotMeetingSLA = "NOT_MEETING_SLA";
    private const string EndOfServicing = "OS_END_OF_SERVICING";
    private const string Windows11Compatible = "WINDOWS11_COMPATIBLE";
    /// <summary>
    /// The three CREATE_PM_TICKET keys are drawn after the ALL condition. Unlike the filter keys
    /// around them, they stay visible and editable when ALL is ticked.
    /// </summary>
    private const string CreatePMTicketSLANotMet = "CREATE_PM_TICKET_SLA_NOT_MET";
    private const string CreatePMTicketEndOfServicing = "CREATE_PM_TICKET_END_OF_SERVICING";
    private const string CreatePMTicketWindowsIsNotActivated = "CREATE_PM_TICKET_WINDOWS_IS_NOT_ACTIVATED";
    private const string UnsignedDrivers = "UNSIGNED_DRIVERS";
    private const string NotJoinedToAAD = "NOT_JOINED_TO_AAD";
    private const string JoinedToAADButUserNotSignedToAAD = "JOINED_TO_AAD_BUT_USER_NOT_SIGNED_TO_AAD";
    private const string NotJoinedToIntune = "NOT_JOINED_TO_INTUNE";
    private const string NotCompliantInIntune = "NOT_COMPLIANT_IN_INTUNE";
    /// <summary>
    /// OS_VERSION_LESS_THAN is the only key from ALL to WINDOWS_IS_NOT_ACTIVATED that is handled as
    /// a string. Every other key in that range is a boolean.
    /// </summary>
    private const string OSVersionLessThan = "OS_VERSION_LESS_THAN";
    private const string WindowsIsNotActivated = "WINDOWS_IS_NOT_ACTIVATED";

    /// <summary>
    /// HIDE_TPM is declared apart from the filter keys, but its checkbox is drawn inside the ALL
    /// condition. It is therefore hidden together with the filters, while its value is still loaded
    /// and saved.
    /// </summary>
    private const string HideTPM = "HIDE_TPM";
    private const string OrganizationId = "ORGANIZATION_ID";
    private const string GroupByLocation = "GROUP_BY_LOCATION";
	
	/// <summary>
	/// These two keys are placed differently on the form. The UNMANAGED_DEVICES checkbox sits
	/// inside the ALL condition, while the ALL_DEVICES checkbox is drawn before it and is always
	/// shown. ALL_DEVICES is a separate key from ALL, and no code here links the two.
	/// </summary>
	private const string UnmanagedDevices = "UNMANAGED_DEVICES";
	private const string AllDevices = "ALL_DEVICES";

	/// <summary>
	/// The key name differs from the field name: the "skip after hours" checkbox is stored as
	/// NOT_ESCALATE_AFTER_HOURS.
	/// </summary>
	private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";

	#endregion

	#region Local variables

	/// <summary>
	/// The string fields stay null until SetParameters assigns them. Whatever a text input holds at
	/// save time, null included, is passed unchanged to GetParameter.
	/// </summary>
	private string? _email;
	private string? _subject;
	private string? _additionalText;
	/// <summary>
	/// Each bool field starts as false on a new instance. It only changes when SetParameters
	/// assigns it or when the checkbox callback bound to it fires.
	/// </summary>
	private bool _showDriveInfo;
	private bool _deviceUnknownLocations;

	/// <summary>
	/// _all is read in BuildRenderTree as the condition for the filter block. Changing it through
	/// its checkbox triggers a re-render, which adds or removes that whole block.
	/// </summary>
	private bool _all;
	private bool _onlineDevices;
	private bool _offlineDevices;
	private bool _orphanedDevices;
	private bool _agentsNotUpToDate;
	private bool _lowDriveSpace;
	private bool _firewallNotOptimal;
	private bool _antiVirusNotOptimal;
	private bool _missingUpdates;
	private bool _notMeetingSLA;
	private bool _endOfServicing;
    /// <summary>
    /// _windows11Compatible is declared among the filter fields, but its checkbox is drawn before
    /// the ALL condition, so it stays visible whatever _all holds.
    /// </summary>
    private bool _windows11Compatible;
    /// <summary>
    /// The three _createPMTicket fields are bound to the last three checkboxes of the form, which
    /// follow the after-hours option.
    /// </summary>
    private bool _createPMTicketSLANotMet;
    private bool _createPMTicketEndOfServicing;
    private bool _createPMTicketWindowsIsNotActivated;
    private bool _unsignedDrivers;
    private bool _notJoinedToAAD;
    private bool _joinedToAADButUserNotSignedToAAD;
    private bool _notJoinedToIntune;
    private bool _notCompliantInIntune;
    /// <summary>
    /// This field is bound to a free-text input inside the ALL condition. Because it is a string,
    /// it goes through the string helper both when it is loaded and when it is packed.
    /// </summary>
    private string? _osVersionLessThan;
    private bool _windowsIsNotActivated;
	
	private bool _hideTPM;
	/// <summary>
	/// No input on this form edits this value. It is only read in SetParameters and written back in
	/// GetParameters, so whatever was loaded is returned unchanged.
	/// </summary>
	private string? _organizationId;
	/// <summary>
	/// _groupByLocation is drawn after the ALL condition, so it can be changed even when the filter
	/// block is hidden.
	/// </summary>
	private bool _groupByLocation;
	/// <summary>
	/// _unmanagedDevices belongs to the last block inside the ALL condition. Its checkbox
	/// disappears when ALL is ticked, but the value it holds is still sent by GetParameters.
	/// </summary>
	private bool _unmanagedDevices;
	/// <summary>
	/// _allDevices is bound to a checkbox drawn right after ALL and outside its condition.
	/// </summary>
	private bool _allDevices;
	/// <summary>
	/// _skipAfterHours is drawn after the ALL condition, so it can be changed whether or not ALL is
	/// ticked.
	/// </summary>
	private bool _skipAfterHours;

	#endregion

	/// <summary>
	/// Identifies this task type. It must stay the same for saved tasks of this kind to open with
	/// this form.
	/// </summary>
	public override string TaskId { get; } = "SCHEDULE_TASK_DEVICES_REPORT";

    /// <summary>
    /// Blazor matches elements between renders by these sequence numbers, so each call keeps a
    /// fixed, unique number. The conditional block below uses 66 to 179 and the code after it
    /// resumes at 180. If the numbers are renumbered or shared between the two branches, the diff
    /// can reuse the wrong checkbox state when "All" is toggled.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
			// Sequence numbering starts at 0 with the email editor. Each text editor takes six
			// numbers: wrapper, Label, ChildContent, inner input, Value and ValueChanged, which
			// gives 0 to 5 here.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
			// The label text comes from LocalizationHelper.Localize, called with this component's
			// type and a key such as Email. TypeCheck<string> only makes the compiler confirm that
			// the result is a string before it is boxed to object.
			__builder.AddComponentParameter(1, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "Email")));
			// ChildContent is a RenderFragment that EditorWithLabel invokes while it renders. The
			// input inside is therefore built through __builder2 rather than through this method's
			// own builder, and the lambda reads _email when it runs.
			__builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TextInput<string>>(3);
				// Value and ValueChanged together form a two-way binding. The input shows _email
				// and reports each edit through the callback on the next line.
				__builder2.AddComponentParameter(4, "Value", _email);
				// CreateInferredEventCallback wraps the setter lambda, and the trailing _email
				// only lets the compiler infer the callback's type. Passing this as the receiver
				// makes Blazor re-render this component after the field is assigned.
				__builder2.AddComponentParameter(5, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _email = __value, _email)));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			// The markup between editors is literal whitespace, a pair of line breaks. It has its
			// own sequence number so that the diff keeps it in place between the two components.
			__builder.AddMarkupContent(6, "\r\n\r\n");
			// The notification group editor is passed as the ChildContent of
			// NotificationGroupsAuthorize. This method renders it unconditionally, so whether it
			// actually appears is decided by that component.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsAuthorize>(7);
			__builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(9);
				// This label uses the key Label.NotificationGroups, while every other label in
				// this method uses the bare stem of its field.
				__builder2.AddComponentParameter(10, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "Label.NotificationGroups")));
				__builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
					__builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.NotificationGroups.NotificationGroupsSelector>(12);
					// More than one notification group can be chosen at once.
					__builder3.AddComponentParameter(13, "Multiple", (object)true);
					// NotificationGroupIds is not declared in this class, and the selector writes
					// the chosen ids back to it through the callback below.
					__builder3.AddComponentParameter(14, "SelectedValues", (object)NotificationGroupIds);
					// The callback is typed int[], so the selector reports the whole selection as
					// one array. NotificationGroupIds is replaced by that array on each change,
					// not appended to.
					__builder3.AddComponentParameter(15, "SelectedValuesChanged", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => NotificationGroupIds = __value, NotificationGroupIds)));
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			// The subject editor after this separator follows the email pattern, using numbers 17
			// to 22.
			__builder.AddMarkupContent(16, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(17);
			__builder.AddComponentParameter(18, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "Subject")));
			__builder.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TextInput<string>>(20);
				__builder2.AddComponentParameter(21, "Value", _subject);
				__builder2.AddComponentParameter(22, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _subject = __value, _subject)));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(23, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(24);
			__builder.AddComponentParameter(25, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "AdditionalText")));
			__builder.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				// Additional text uses a TextAreaInput with Rows set to 3 instead of a single-line
				// input. Unlike the email and subject editors, its Value and ValueChanged also
				// pass through TypeCheck.
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(27);
				__builder2.AddComponentParameter(28, "Rows", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(3));
				__builder2.AddComponentParameter(29, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_additionalText));
				__builder2.AddComponentParameter(30, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _additionalText = __value, _additionalText))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(31, "\r\n\r\n");
			// From here on, most inputs follow a six-number pattern: FormGroup n, its ChildContent
			// n+1, CheckBox n+2, Label n+3, Checked n+4 and CheckedChanged n+5. For show drive
			// info n is 32, giving 32 to 37, and the separator then takes 38.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(32);
			__builder.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(34);
				__builder2.AddComponentParameter(35, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "ShowDriveInfo")));
				__builder2.AddComponentParameter(36, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_showDriveInfo));
				// The callback only assigns the new bool to _showDriveInfo. Nothing is stored
				// until the caller collects the values through GetParameters.
				__builder2.AddComponentParameter(37, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _showDriveInfo = __value, _showDriveInfo))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(38, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(39);
			__builder.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(41);
				__builder2.AddComponentParameter(42, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "DeviceUnknownLocations")));
				__builder2.AddComponentParameter(43, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_deviceUnknownLocations));
				__builder2.AddComponentParameter(44, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _deviceUnknownLocations = __value, _deviceUnknownLocations))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(45, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(46);
			__builder.AddAttribute(47, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(48);
				// Toggling this checkbox adds or removes the filter block. Its callback sets _all,
				// the component re-renders, and the if (!_all) test below is evaluated again with
				// the new value.
				__builder2.AddComponentParameter(49, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "All")));
				__builder2.AddComponentParameter(50, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_all));
				__builder2.AddComponentParameter(51, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _all = __value, _all))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(52, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(53);
			__builder.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(55);
				// ALL_DEVICES is drawn right after ALL and outside its condition, so ticking ALL
				// leaves it visible and editable.
				__builder2.AddComponentParameter(56, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "AllDevices")));
				__builder2.AddComponentParameter(57, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_allDevices));
				__builder2.AddComponentParameter(58, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _allDevices = __value, _allDevices))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(59, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(60);
			__builder.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(62);
				// Windows11Compatible is the last checkbox before the condition. Its block ends at
				// 65, and the conditional block starts at 66.
				__builder2.AddComponentParameter(63, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "Windows11Compatible")));
				__builder2.AddComponentParameter(64, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_windows11Compatible));
				__builder2.AddComponentParameter(65, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _windows11Compatible = __value, _windows11Compatible))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
		// When "All" is ticked, the individual filter checkboxes are not rendered, but their
		// fields keep their values. GetParameters still sends every one of them, so filters ticked
		// before "All" stay stored. The report side receives both ALL and those flags.
		if (!_all)
		{
			// Inside the condition, the online devices block takes 66 to 71: FormGroup 66,
			// ChildContent 67, CheckBox 68, Label 69, Checked 70 and CheckedChanged 71. The next
			// block starts at 72. Unlike the code outside the condition, no whitespace markup is
			// emitted between these blocks.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(66);
			__builder.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(68);
				__builder2.AddComponentParameter(69, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "OnlineDevices")));
				__builder2.AddComponentParameter(70, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_onlineDevices));
				__builder2.AddComponentParameter(71, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _onlineDevices = __value, _onlineDevices))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			// Each filter checkbox in this block repeats the online devices pattern with n raised
			// by six. Offline devices uses 72 to 77, and orphaned devices uses 78 to 83.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(72);
			__builder.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(74);
				__builder2.AddComponentParameter(75, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "OfflineDevices")));
				__builder2.AddComponentParameter(76, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_offlineDevices));
				__builder2.AddComponentParameter(77, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _offlineDevices = __value, _offlineDevices))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(78);
			__builder.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(80);
				__builder2.AddComponentParameter(81, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "OrphanedDevices")));
				__builder2.AddComponentParameter(82, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_orphanedDevices));
				__builder2.AddComponentParameter(83, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _orphanedDevices = __value, _orphanedDevices))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(84);
			__builder.AddAttribute(85, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(86);
				__builder2.AddComponentParameter(87, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "AgentsNotUpToDate")));
				__builder2.AddComponentParameter(88, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_agentsNotUpToDate));
				__builder2.AddComponentParameter(89, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _agentsNotUpToDate = __value, _agentsNotUpToDate))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(90);
			__builder.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(92);
				__builder2.AddComponentParameter(93, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "LowDriveSpace")));
				__builder2.AddComponentParameter(94, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_lowDriveSpace));
				__builder2.AddComponentParameter(95, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _lowDriveSpace = __value, _lowDriveSpace))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(96);
			__builder.AddAttribute(97, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(98);
				__builder2.AddComponentParameter(99, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "FirewallNotOptimal")));
				__builder2.AddComponentParameter(100, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_firewallNotOptimal));
				__builder2.AddComponentParameter(101, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _firewallNotOptimal = __value, _firewallNotOptimal))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(102);
			__builder.AddAttribute(103, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(104);
				__builder2.AddComponentParameter(105, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "AntiVirusNotOptimal")));
				__builder2.AddComponentParameter(106, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_antiVirusNotOptimal));
				__builder2.AddComponentParameter(107, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _antiVirusNotOptimal = __value, _antiVirusNotOptimal))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(108);
			__builder.AddAttribute(109, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(110);
				__builder2.AddComponentParameter(111, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "MissingUpdates")));
				__builder2.AddComponentParameter(112, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_missingUpdates));
				__builder2.AddComponentParameter(113, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _missingUpdates = __value, _missingUpdates))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(114);
			__builder.AddAttribute(115, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(116);
				__builder2.AddComponentParameter(117, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "NotMeetingSLA")));
				__builder2.AddComponentParameter(118, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_notMeetingSLA));
				__builder2.AddComponentParameter(119, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notMeetingSLA = __value, _notMeetingSLA))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(120);
			__builder.AddAttribute(121, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(122);
				__builder2.AddComponentParameter(123, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "EndOfServicing")));
				__builder2.AddComponentParameter(124, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_endOfServicing));
				__builder2.AddComponentParameter(125, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _endOfServicing = __value, _endOfServicing))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(126);
			__builder.AddAttribute(127, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(128);
				__builder2.AddComponentParameter(129, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "UnsignedDrivers")));
				__builder2.AddComponentParameter(130, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_unsignedDrivers));
				__builder2.AddComponentParameter(131, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _unsignedDrivers = __value, _unsignedDrivers))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(132);
			__builder.AddAttribute(133, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(134);
				__builder2.AddComponentParameter(135, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "NotJoinedToAAD")));
				__builder2.AddComponentParameter(136, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_notJoinedToAAD));
				__builder2.AddComponentParameter(137, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notJoinedToAAD = __value, _notJoinedToAAD))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(138);
			__builder.AddAttribute(139, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(140);
				__builder2.AddComponentParameter(141, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "JoinedToAADButUserNotSignedToAAD")));
				__builder2.AddComponentParameter(142, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_joinedToAADButUserNotSignedToAAD));
				__builder2.AddComponentParameter(143, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _joinedToAADButUserNotSignedToAAD = __value, _joinedToAADButUserNotSignedToAAD))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(144);
			__builder.AddAttribute(145, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(146);
				__builder2.AddComponentParameter(147, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "NotJoinedToIntune")));
				__builder2.AddComponentParameter(148, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_notJoinedToIntune));
				__builder2.AddComponentParameter(149, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notJoinedToIntune = __value, _notJoinedToIntune))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(150);
			__builder.AddAttribute(151, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(152);
				__builder2.AddComponentParameter(153, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "NotCompliantInIntune")));
				__builder2.AddComponentParameter(154, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_notCompliantInIntune));
				__builder2.AddComponentParameter(155, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notCompliantInIntune = __value, _notCompliantInIntune))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			// OSVersionLessThan breaks the checkbox pattern by using an EditorWithLabel with a
			// text input. It still spends six numbers, 156 to 161, so the next block resumes at
			// 162.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(156);
			__builder.AddComponentParameter(157, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "OSVersionLessThan")));
			__builder.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				// The OS version threshold is kept as free text. Nothing here checks its format
				// before it is saved.
				__builder2.OpenComponent<TextInput<string>>(159);
				__builder2.AddComponentParameter(160, "Value", _osVersionLessThan);
				// Edits are stored exactly as typed, and GetParameters passes the string on as it
				// stands.
				__builder2.AddComponentParameter(161, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _osVersionLessThan = __value, _osVersionLessThan)));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(162);
			__builder.AddAttribute(163, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(164);
				__builder2.AddComponentParameter(165, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "WindowsIsNotActivated")));
				__builder2.AddComponentParameter(166, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_windowsIsNotActivated));
				__builder2.AddComponentParameter(167, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _windowsIsNotActivated = __value, _windowsIsNotActivated))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(168);
			__builder.AddAttribute(169, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(170);
				// HideTPM is inside the condition. While ALL is ticked it cannot be changed on
				// this form, but the value loaded for it is still saved back.
				__builder2.AddComponentParameter(171, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "HideTPM")));
				__builder2.AddComponentParameter(172, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_hideTPM));
				__builder2.AddComponentParameter(173, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _hideTPM = __value, _hideTPM))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(174);
			__builder.AddAttribute(175, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(176);
				// UnmanagedDevices is the last conditional block and uses 174 to 179. Any block
				// added after it has to use numbers not taken by the code after the condition,
				// which starts at 180.
				__builder2.AddComponentParameter(177, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "UnmanagedDevices")));
				__builder2.AddComponentParameter(178, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_unmanagedDevices));
				__builder2.AddComponentParameter(179, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _unmanagedDevices = __value, _unmanagedDevices))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
		}
			// Grouping, after-hours and ticket options sit outside the "All" condition, so they
			// are shown and saved whether or not "All" is ticked.
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(180);
			__builder.AddAttribute(181, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(182);
				// GroupByLocation takes 180 to 185 and its separator takes 186, so the after-hours
				// block starts at 187. From here on, each block plus its separator uses seven
				// numbers.
				__builder2.AddComponentParameter(183, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "GroupByLocation")));
				__builder2.AddComponentParameter(184, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_groupByLocation));
				__builder2.AddComponentParameter(185, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _groupByLocation = __value, _groupByLocation))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(186, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(187);
			__builder.AddAttribute(188, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(189);
				__builder2.AddComponentParameter(190, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "SkipAfterHours")));
				__builder2.AddComponentParameter(191, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_skipAfterHours));
				// Setting _skipAfterHours only changes the field. It takes effect once
				// GetParameters packs it under its key.
				__builder2.AddComponentParameter(192, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _skipAfterHours = __value, _skipAfterHours))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(193, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(194);
			__builder.AddAttribute(195, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(196);
				// The three ticket checkboxes close the form, each with a separator before it. The
				// last one ends at 213, the highest sequence number in this method.
				__builder2.AddComponentParameter(197, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "CreatePMTicketSLANotMet")));
				__builder2.AddComponentParameter(198, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_createPMTicketSLANotMet));
				__builder2.AddComponentParameter(199, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _createPMTicketSLANotMet = __value, _createPMTicketSLANotMet))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(200, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(201);
			__builder.AddAttribute(202, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(203);
				__builder2.AddComponentParameter(204, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "CreatePMTicketEndOfServicing")));
				__builder2.AddComponentParameter(205, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_createPMTicketEndOfServicing));
				__builder2.AddComponentParameter(206, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _createPMTicketEndOfServicing = __value, _createPMTicketEndOfServicing))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
			__builder.AddMarkupContent(207, "\r\n\r\n");
			__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(208);
			__builder.AddAttribute(209, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
				__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(210);
				__builder2.AddComponentParameter(211, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DevicesReport>(this, "CreatePMTicketWindowsIsNotActivated")));
				__builder2.AddComponentParameter(212, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_createPMTicketWindowsIsNotActivated));
				__builder2.AddComponentParameter(213, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _createPMTicketWindowsIsNotActivated = __value, _createPMTicketWindowsIsNotActivated))));
				__builder2.CloseComponent();
			}));
			__builder.CloseComponent();
	}

	/// <summary>
	/// Loads the saved parameters into the form fields. The base call comes first, before any key
	/// is read. Strings and booleans use separate helpers, and three keys (email, subject, OS
	/// version) plus the organization id are read as strings.
	/// </summary>
	public override void SetParameters(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
    {
        // The read helpers below receive only a key, not the array, so they depend on what the
        // base call did with it. Moving any read above this line would make it run before the base
        // class has seen the new array.
        base.SetParameters(parameters);
        
        // Each line pairs a field with its key. The string helper feeds the nullable string fields
        // and the boolean helper feeds the bool fields.
        _email = SetStringParameter(Email);
        _subject = SetStringParameter(Subject);
        // Additional text is also read as a string, so it goes into the text area exactly as it
        // was stored.
        _additionalText = SetStringParameter(AdditionalText);
        _showDriveInfo = SetBooleanParameter(ShowDriveInfo);
        _deviceUnknownLocations = SetBooleanParameter(DeviceUnknownLocations);

        // _all is loaded like every other flag. Because it is only tested while rendering, a
        // stored true hides the filter block only after the StateHasChanged call at the end.
        _all = SetBooleanParameter(All);
        _onlineDevices = SetBooleanParameter(OnlineDevices);
        _offlineDevices = SetBooleanParameter(OfflineDevices);
        _orphanedDevices = SetBooleanParameter(OrphanedDevices);
        _agentsNotUpToDate = SetBooleanParameter(AgentsNotUpToDate);
        _lowDriveSpace = SetBooleanParameter(LowDriveSpace);
        _firewallNotOptimal = SetBooleanParameter(FirewallNotOptimal);
        _antiVirusNotOptimal = SetBooleanParameter(AntiVirusNotOptimal);
        _missingUpdates = SetBooleanParameter(MissingUpdates);
        _notMeetingSLA = SetBooleanParameter(NotMeetingSLA);
        _endOfServicing = SetBooleanParameter(EndOfServicing);
        _windows11Compatible = SetBooleanParameter(Windows11Compatible);
        // The ticket flags are loaded in the middle of the filter reads. Each line assigns a
        // different field, so the reads after the base call can be reordered without mixing
        // values.
        _createPMTicketSLANotMet = SetBooleanParameter(CreatePMTicketSLANotMet);
        _createPMTicketEndOfServicing = SetBooleanParameter(CreatePMTicketEndOfServicing);
        _createPMTicketWindowsIsNotActivated = SetBooleanParameter(CreatePMTicketWindowsIsNotActivated);
        _unsignedDrivers = SetBooleanParameter(UnsignedDrivers);
        _notJoinedToAAD = SetBooleanParameter(NotJoinedToAAD);
        _joinedToAADButUserNotSignedToAAD = SetBooleanParameter(JoinedToAADButUserNotSignedToAAD);
        _notJoinedToIntune = SetBooleanParameter(NotJoinedToIntune);
        _notCompliantInIntune = SetBooleanParameter(NotCompliantInIntune);
        // The OS version is read as a string, matching the text input it is bound to.
        _osVersionLessThan = SetStringParameter(OSVersionLessThan);
        _windowsIsNotActivated = SetBooleanParameter(WindowsIsNotActivated);

        // Unmanaged devices and HideTPM are loaded even though their checkboxes may be hidden by
        // ALL. This keeps their stored values for GetParameters to send back.
        _unmanagedDevices = SetBooleanParameter(UnmanagedDevices);
        _hideTPM = SetBooleanParameter(HideTPM);
        // Read only so it can be sent back unchanged in GetParameters.
        _organizationId = SetStringParameter(OrganizationId);
        // Grouping and all devices are read here, and their checkboxes are always visible.
        _groupByLocation = SetBooleanParameter(GroupByLocation);
        _allDevices = SetBooleanParameter(AllDevices);

        _skipAfterHours = SetBooleanParameter(SkipAfterHours);

        // This override is called directly rather than through Blazor's parameter pipeline, so a
        // re-render is requested explicitly. Without it the form keeps showing the previous
        // values.
        StateHasChanged();
    }

    /// <summary>
    /// Builds one parameter per key on every call, regardless of which checkboxes are currently
    /// visible. Omitting an entry here would drop that setting when the task is saved.
    /// </summary>
    public override TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // GetParameter is overloaded for string? and bool, and the type of the first argument
        // chooses the overload. The second argument is the key the entry is stored under. There
        // are 33 such calls, one for each key constant.
        var email = GetParameter(_email, Email);
        var subject = GetParameter(_subject, Subject);
        var additionalText = GetParameter(_additionalText, AdditionalText);
        // Boolean fields go through the bool overload, so show drive info is packed as a flag, not
        // as text.
        var showDriveInfo = GetParameter(_showDriveInfo, ShowDriveInfo);
        var deviceUnknownLocations = GetParameter(_deviceUnknownLocations, DeviceUnknownLocations);

        // ALL is saved together with every filter flag. Reloading gives back both the ALL choice
        // and any filters that were ticked underneath it.
        var all = GetParameter(_all, All);
        var onlineDevices = GetParameter(_onlineDevices, OnlineDevices);
        var offlineDevices = GetParameter(_offlineDevices, OfflineDevices);
        var orphanedDevices = GetParameter(_orphanedDevices, OrphanedDevices);
        var agentsNotUpToDate = GetParameter(_agentsNotUpToDate, AgentsNotUpToDate);
        var lowDriveSpace = GetParameter(_lowDriveSpace, LowDriveSpace);
        var firewallNotOptimal = GetParameter(_firewallNotOptimal, FirewallNotOptimal);
        var antiVirusNotOptimal = GetParameter(_antiVirusNotOptimal, AntiVirusNotOptimal);
        var missingUpdates = GetParameter(_missingUpdates, MissingUpdates);
        var notMeetingSLA = GetParameter(_notMeetingSLA, NotMeetingSLA);
        var endOfServicing = GetParameter(_endOfServicing, EndOfServicing);
        var windows11Compatible = GetParameter(_windows11Compatible, Windows11Compatible);
        var createPMTicketSLANotMet = GetParameter(_createPMTicketSLANotMet, CreatePMTicketSLANotMet);
        var createPMTicketEndOfServicing = GetParameter(_createPMTicketEndOfServicing, CreatePMTicketEndOfServicing);
        var createPMTicketWindowsIsNotActivated = GetParameter(_createPMTicketWindowsIsNotActivated, CreatePMTicketWindowsIsNotActivated);
        var unsignedDrivers = GetParameter(_unsignedDrivers, UnsignedDrivers);
        var notJoinedToAAD = GetParameter(_notJoinedToAAD, NotJoinedToAAD);
        var joinedToAADButUserNotSignedToAAD = GetParameter(_joinedToAADButUserNotSignedToAAD, JoinedToAADButUserNotSignedToAAD);
        var notJoinedToIntune = GetParameter(_notJoinedToIntune, NotJoinedToIntune);
        var notCompliantInIntune = GetParameter(_notCompliantInIntune, NotCompliantInIntune);
        // The OS version goes through the string overload, and a null or empty field is handed to
        // it unchanged.
        var osVersionLessThan = GetParameter(_osVersionLessThan, OSVersionLessThan);
        var windowsIsNotActivated = GetParameter(_windowsIsNotActivated, WindowsIsNotActivated);

        var hideTPM = GetParameter(_hideTPM, HideTPM);
        var groupByLocation = GetParameter(_groupByLocation, GroupByLocation);
        // organizationId is written back with the value SetParameters loaded, or with null on a
        // form that was never loaded.
        var organizationId = GetParameter(_organizationId, OrganizationId);
		// Unmanaged devices and all devices are packed whether or not their checkboxes are
		// currently shown.
		var unmanagedDevices = GetParameter(_unmanagedDevices, UnmanagedDevices);
		var allDevices = GetParameter(_allDevices, AllDevices);

		// The after-hours flag is packed under the same key SetParameters reads it from, which
		// keeps the load and save of this option paired.
		var skipAfterHours = GetParameter(_skipAfterHours, SkipAfterHours);

        // Each field in SetParameters has a matching entry here. Adding a setting needs a
        // constant, a field, a load line, a get line and an entry in this array.
        return new[]
        {
            email,
            subject,
            additionalText,
            showDriveInfo,
            deviceUnknownLocations,
            
            all,
            onlineDevices,
            offlineDevices,
            orphanedDevices,
            agentsNotUpToDate,
            lowDriveSpace,
            firewallNotOptimal,
            antiVirusNotOptimal,
            missingUpdates,
            notMeetingSLA,
            endOfServicing,
            windows11Compatible,
            createPMTicketSLANotMet,
			createPMTicketEndOfServicing,
			createPMTicketWindowsIsNotActivated,
            unsignedDrivers,
            notJoinedToAAD,
            joinedToAADButUserNotSignedToAAD,
            notJoinedToIntune,
            notCompliantInIntune,
            osVersionLessThan,
            windowsIsNotActivated,

			hideTPM,
            organizationId,
            groupByLocation,
            unmanagedDevices,
            allDevices,

			skipAfterHours
        };
    }
}
