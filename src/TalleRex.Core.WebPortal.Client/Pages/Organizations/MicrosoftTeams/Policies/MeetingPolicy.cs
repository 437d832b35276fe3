/*
 * Renders a collapsible editor for a Teams meeting policy held in Model, grouped into general,
 * audio and video, content sharing, and participants and guests sections behind a use-default
 * switch. Checkbox fields bind straight to bool properties of Model. The enum-valued settings are
 * stored in Model as strings, so the component keeps a typed nullable copy of each in its own
 * fields. It parses those copies once in OnInitialized and writes them back as text whenever a
 * dropdown changes. Checkbox and dropdown edits hand Model itself to the parent through OnChange,
 * and small builder helpers each open a region so the body can number its controls with fixed
 * sequence values.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.InputGroup;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

public class MeetingPolicy : ComponentBase
{
    /// <summary>
    /// Help links passed to the four section headers; the audio and video link also serves as the
    /// target of the learn-more anchor beside the NDI checkbox.
    /// </summary>
    private const string GeneralLink = "https://docs.microsoft.com/en-US/microsoftteams/meeting-policies-in-teams?WT.mc_id=TeamsAdminCenterCSH#bkgeneral";
    private const string AudioAndVideoLink = "https://docs.microsoft.com/en-US/microsoftteams/meeting-policies-in-teams?WT.mc_id=TeamsAdminCenterCSH#bkaudioandvideo";
    private const string ContentSharingLink = "https://docs.microsoft.com/en-US/microsoftteams/meeting-policies-in-teams?WT.mc_id=TeamsAdminCenterCSH#bkcontentsharing";
    private const string ParticipantsAndGuestsLink = "https://docs.microsoft.com/en-US/microsoftteams/meeting-policies-in-teams?WT.mc_id=TeamsAdminCenterCSH#bkparticipantsandguests";

    /// <summary>
    /// Typed copies of Model's string-valued enum settings; the dropdowns read these rather than
    /// Model, and each change handler below updates the copy and the string together so they stay
    /// in step.
    /// </summary>
    private IPAudioModes? _ipAudioModes;
    private IPVideoModes? _ipVideoModes;
    private ScreenSharingModes? _screenSharingModes;
    private DesignatedPresenterRoleModes? _designatedPresenterRoleModes;
    private AutoAdmittedUsersList? _autoAdmittedUsersList;
    private LiveCaptionsEnabledTypes? _liveCaptionsEnabledTypes;
    private MeetingChatEnabledTypes? _meetingChatEnabledTypes;

    /// <summary>
    /// Must be set by the parent before initialization, since it is dereferenced without checks in
    /// OnInitialized and on every render.
    /// </summary>
    [Parameter]
    public MeetingPolicyUi? Model { get; set; }

    /// <summary>
    /// Receives Model itself after checkbox and dropdown edits, so the parent sees the component's
    /// working object.
    /// </summary>
    [Parameter]
    public EventCallback<MeetingPolicyUi> OnChange { get; set; }

    /// <summary>
    /// Handed to every checkbox, dropdown and the bit-rate input, so one flag makes the whole
    /// policy read-only.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Runs once before the first render, in two steps that must stay in this order. First it
    /// parses each string setting into its typed field. Then, only where Model's string was null,
    /// it writes the parsed value's text back, because the write-back reads the fields just parsed.
    /// </summary>
    protected override void OnInitialized()
    {
        _ipAudioModes = Model.IPAudioMode.ParseToEnum<IPAudioModes>();
        _ipVideoModes = Model.IPVideoMode.ParseToEnum<IPVideoModes>();
        _screenSharingModes = Model.ScreenSharingMode.ParseToEnum<ScreenSharingModes>();
        _designatedPresenterRoleModes = Model.DesignatedPresenterRoleMode.ParseToEnum<DesignatedPresenterRoleModes>();
        _autoAdmittedUsersList = Model.AutoAdmittedUsers.ParseToEnum<AutoAdmittedUsersList>();
        _liveCaptionsEnabledTypes = Model.LiveCaptionsEnabledType.ParseToEnum<LiveCaptionsEnabledTypes>();
        _meetingChatEnabledTypes = Model.MeetingChatEnabledType.ParseToEnum<MeetingChatEnabledTypes>();

        // Only null strings are replaced; a string that was already present is kept exactly as
        // received.
        Model.IPAudioMode ??= _ipAudioModes.ToString();
        Model.IPVideoMode ??= _ipVideoModes.ToString();
        Model.ScreenSharingMode ??= _screenSharingModes.ToString();
        Model.DesignatedPresenterRoleMode ??= _designatedPresenterRoleModes.ToString();
        Model.AutoAdmittedUsers ??= _autoAdmittedUsersList.ToString();
        Model.LiveCaptionsEnabledType ??= _liveCaptionsEnabledTypes.ToString();
        Model.MeetingChatEnabledType ??= _meetingChatEnabledTypes.ToString();

        base.OnInitialized();
    }

    /// <summary>
    /// Shared OnChange handler for every checkbox; the bool is ignored because the parent only
    /// needs the current Model.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    /// <summary>
    /// The dropdown change handlers all follow one pattern: store the typed value, then store its
    /// text in Model. They do not notify the parent themselves, since the callback built in
    /// AddEnumEditor calls OnChange right after them.
    /// </summary>
    private void OnIpAudioModesChanged(IPAudioModes? value)
    {
        _ipAudioModes = value;
        Model.IPAudioMode = value.ToString();
    }

    private void OnIpVideoModesChanged(IPVideoModes? value)
    {
        _ipVideoModes = value;
        Model.IPVideoMode = value.ToString();
    }

    private void OnScreenSharingModesChanged(ScreenSharingModes? value)
    {
        _screenSharingModes = value;
        Model.ScreenSharingMode = value.ToString();
    }

    private void OnDesignatedPresenterRoleModesChanged(DesignatedPresenterRoleModes? value)
    {
        _designatedPresenterRoleModes = value;
        Model.DesignatedPresenterRoleMode = value.ToString();
    }

    private void OnAutoAdmittedUsersListChanged(AutoAdmittedUsersList? value)
    {
        _autoAdmittedUsersList = value;
        Model.AutoAdmittedUsers = value.ToString();
    }

    private void OnLiveCaptionsEnabledTypesChanged(LiveCaptionsEnabledTypes? value)
    {
        _liveCaptionsEnabledTypes = value;
        Model.LiveCaptionsEnabledType = value.ToString();
    }

    private void OnMeetingChatEnabledTypesChanged(MeetingChatEnabledTypes? value)
    {
        _meetingChatEnabledTypes = value;
        Model.MeetingChatEnabledType = value.ToString();
    }

    /// <summary>
    /// The editor sits inside a panel that starts collapsed; the header is the localized title and
    /// the body is produced by BuildBody.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "Collapsed", true);
        builder.AddAttribute(2, "Header", (RenderFragment)(header => header.AddContent(0, this.Localize("Title", null))));
        builder.AddAttribute(3, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers here are fixed per call site and every helper wraps its output in a region,
    /// so the renderer can match controls across renders even when the sections below appear or
    /// vanish.
    /// </summary>
    private void BuildBody(RenderTreeBuilder builder)
    {
        // The use-default checkbox gates everything else. Its ValueChanged callback targets this
        // component, so Blazor re-renders it after a toggle and the sections appear or disappear.
        // Settings hidden this way keep their values in Model.
        AddCheckBox(builder, 0, () => Model.UseDefault, Model.UseDefault, value => Model.UseDefault = value);

        if (!Model.UseDefault)
        {
            AddSectionHeader(builder, 1, "GeneralTitle", "GeneralDescription", GeneralLink);
            AddCheckBox(builder, 2, () => Model.AllowMeetNow, Model.AllowMeetNow, value => Model.AllowMeetNow = value);
            AddCheckBox(builder, 3, () => Model.AllowOutlookAddIn, Model.AllowOutlookAddIn, value => Model.AllowOutlookAddIn = value);
            AddCheckBox(builder, 4, () => Model.AllowChannelMeetingScheduling, Model.AllowChannelMeetingScheduling, value => Model.AllowChannelMeetingScheduling = value);
            AddCheckBox(builder, 5, () => Model.AllowPrivateMeetingScheduling, Model.AllowPrivateMeetingScheduling, value => Model.AllowPrivateMeetingScheduling = value);

            AddSectionHeader(builder, 6, "AudioAndVideoTitle", "AudioAndVideoDescription", AudioAndVideoLink);
            AddCheckBoxWithInfo(builder, 7, () => Model.AllowTranscription, Model.AllowTranscription, value => Model.AllowTranscription = value, "AllowTranscriptionTitle");
            AddCheckBox(builder, 8, () => Model.AllowCloudRecording, Model.AllowCloudRecording, value => Model.AllowCloudRecording = value);
            // The dropdowns point For at the string property in Model, while their shown value
            // comes from the typed field.
            AddEnumEditor(builder, 9, () => Model.IPAudioMode, _ipAudioModes, OnIpAudioModesChanged);
            AddEnumEditor(builder, 10, () => Model.IPVideoMode, _ipVideoModes, OnIpVideoModesChanged);
            AddCheckBox(builder, 11, () => Model.AllowIPVideo, Model.AllowIPVideo, value => Model.AllowIPVideo = value);
            // The extra fragment adds a separator and a localized learn-more link, opening in a
            // new tab, after the info icon.
            AddCheckBoxWithInfo(builder, 12, () => Model.AllowNdiStreaming, Model.AllowNdiStreaming, value => Model.AllowNdiStreaming = value, "AllowNDIStreamingTitle", learnMore =>
            {
                learnMore.AddMarkupContent(0, " | ");
                learnMore.OpenElement(1, "a");
                learnMore.AddAttribute(2, "href", AudioAndVideoLink);
                learnMore.AddAttribute(3, "target", "_blank");
                learnMore.AddContent(4, this.Localize("LearnMore", null));
                learnMore.CloseElement();
            });
            // Sits last in the audio and video section; it is the only editor here bound to an
            // int.
            AddMediaBitRateEditor(builder, 13);

            AddSectionHeader(builder, 14, "ContentSharingTitle", "ContentSharingDescription", ContentSharingLink);
            AddEnumEditor(builder, 15, () => Model.ScreenSharingMode, _screenSharingModes, OnScreenSharingModesChanged);
            AddCheckBox(builder, 16, () => Model.AllowParticipantGiveRequestControl, Model.AllowParticipantGiveRequestControl, value => Model.AllowParticipantGiveRequestControl = value);
            AddCheckBox(builder, 17, () => Model.AllowExternalParticipantGiveRequestControl, Model.AllowExternalParticipantGiveRequestControl, value => Model.AllowExternalParticipantGiveRequestControl = value);
            AddCheckBox(builder, 18, () => Model.AllowPowerPointSharing, Model.AllowPowerPointSharing, value => Model.AllowPowerPointSharing = value);
            AddCheckBox(builder, 19, () => Model.AllowWhiteboard, Model.AllowWhiteboard, value => Model.AllowWhiteboard = value);
            AddCheckBoxWithInfo(builder, 20, () => Model.AllowSharedNotes, Model.AllowSharedNotes, value => Model.AllowSharedNotes = value, "AllowSharedNotesTitle");

            AddSectionHeader(builder, 21, "ParticipantsAndGuestsTitle", "ParticipantsAndGuestsDescription", ParticipantsAndGuestsLink);
            AddCheckBoxWithInfo(builder, 22, () => Model.AllowAnonymousUsersToStartMeeting, Model.AllowAnonymousUsersToStartMeeting, value => Model.AllowAnonymousUsersToStartMeeting = value, "AllowAnonymousUsersToStartMeetingTitle");
            AddEnumEditor(builder, 23, () => Model.DesignatedPresenterRoleMode, _designatedPresenterRoleModes, OnDesignatedPresenterRoleModesChanged);
            AddEnumEditor(builder, 24, () => Model.AutoAdmittedUsers, _autoAdmittedUsersList, OnAutoAdmittedUsersListChanged, "AutoAdmittedUsersTitle");
            AddCheckBoxWithInfo(builder, 25, () => Model.AllowPSTNUsersToBypassLobby, Model.AllowPSTNUsersToBypassLobby, value => Model.AllowPSTNUsersToBypassLobby = value, "AllowPSTNUsersToBypassLobbyTitle");
            AddCheckBox(builder, 26, () => Model.AllowPrivateMeetNow, Model.AllowPrivateMeetNow, value => Model.AllowPrivateMeetNow = value);
            AddEnumEditor(builder, 27, () => Model.LiveCaptionsEnabledType, _liveCaptionsEnabledTypes, OnLiveCaptionsEnabledTypesChanged);
            AddEnumEditor(builder, 28, () => Model.MeetingChatEnabledType, _meetingChatEnabledTypes, OnMeetingChatEnabledTypesChanged);
        }
    }

    /// <summary>
    /// Emits a localized title and description with a help link. The region gives the inner
    /// component its own sequence numbers starting at 0.
    /// </summary>
    private void AddSectionHeader(RenderTreeBuilder builder, int sequence, string titleKey, string descriptionKey, string link)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TextBlock>(0);
        builder.AddComponentParameter(1, "Title", this.Localize(titleKey, null));
        builder.AddComponentParameter(2, "Description", this.Localize(descriptionKey, null));
        builder.AddComponentParameter(3, "Link", link);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Two callbacks are handed to the checkbox: setValue writes the new bool into Model, and
    /// OnChange goes to HandleOnChange to notify the parent. The value argument is the bool read by
    /// the caller at render time.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<bool>(this, HandleOnChange));
        builder.AddComponentParameter(3, "Disabled", Disabled);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Puts a checkbox and an appender holding an info popover side by side in an input group;
    /// extraContent, when given, is placed after the popover. The nested fragments capture the
    /// arguments, so they render with the values from the call that built them.
    /// </summary>
    private void AddCheckBoxWithInfo(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue, string infoTitleKey, RenderFragment? extraContent = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<InputGroup>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
        {
            AddCheckBox(group, 0, field, value, setValue);
            group.OpenComponent<Appender>(1);
            group.AddComponentParameter(2, "Class", "ml-2");
            group.AddAttribute(3, "ChildContent", (RenderFragment)(appender =>
            {
                AddInfoPopover(appender, 0, infoTitleKey, "fas fa-info-circle");
                if (extraContent != null)
                {
                    appender.AddContent(1, extraContent);
                }
            }));
            group.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The icon class is inserted into raw markup, and each caller here passes a fixed class
    /// string. Placement is always to the right.
    /// </summary>
    private void AddInfoPopover(RenderTreeBuilder builder, int sequence, string titleKey, string iconClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Popover>(0);
        builder.AddComponentParameter(1, "PopoverTitle", this.Localize(titleKey, null));
        builder.AddComponentParameter(2, "Placement", PopoverPlacement.Right);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(icon => icon.AddMarkupContent(0, $"<i class=\"{iconClass}\"></i>")));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Edits a string field of Model through a dropdown over TEnum. The value passed in is the
    /// typed copy kept by this component, not the string in Model, so onChanged must update both.
    /// The parent is told through OnChange after each change, as the checkboxes do.
    /// </summary>
    private void AddEnumEditor<TEnum>(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, TEnum? value, Action<TEnum?> onChanged, string? infoTitleKey = null)
        where TEnum : struct, Enum
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Class", "flex items-center");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(editor =>
        {
            if (infoTitleKey != null)
            {
                AddInfoPopover(editor, 0, infoTitleKey, "fas fa-info-circle mr-2");
            }

            editor.OpenComponent<DropdownEnum<TEnum>>(1);
            editor.AddComponentParameter(2, "Disabled", Disabled);
            editor.AddComponentParameter(3, "Value", value);
            // The typed onChanged handler runs first, so Model already holds the new text when the
            // parent receives it through OnChange.
            editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<TEnum?>(this, async (TEnum? v) => { onChanged(v); await OnChange.InvokeAsync(Model); }));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a labelled integer input with an info popover before it and the localized unit after
    /// it, using TrailingWrapper to place the unit.
    /// </summary>
    private void AddMediaBitRateEditor(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<int>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.MediaBitRateKb));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
        {
            AddInfoPopover(editor, 0, "MediaBitRateKbTitle", "fas fa-info-circle");
            editor.OpenComponent<TrailingWrapper>(1);
            editor.AddAttribute(2, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<TextInput<int>>(0);
                body.AddComponentParameter(1, "Disabled", Disabled);
                // The input reads MediaBitRateKb straight from Model on each render; there is no
                // typed copy as with the enum settings.
                body.AddComponentParameter(2, "Value", Model.MediaBitRateKb);
                // This callback only writes MediaBitRateKb into Model.
                body.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int>(this, (Action<int>)(value => Model.MediaBitRateKb = value)));
                body.CloseComponent();
            }));
            editor.AddAttribute(3, "TrailingContent", (RenderFragment)(trailing =>
            {
                trailing.OpenElement(0, "span");
                trailing.AddAttribute(1, "class", "ml-3 mr-1");
                trailing.AddContent(2, this.Localize("Kbs", null));
                trailing.CloseElement();
            }));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
