/*
 * Loads the current user's profile and MFA state once at initialization, then renders them inside
 * a shared Card. The header row (avatar, name, subtitle, Edit profile button) is always drawn.
 * Below it the body shows one of three things: a spinner while _loading is set, an empty state
 * when no profile arrived, or the field grid followed by the MFA pill and the Change password
 * button. DisplayName, Subtitle and MfaLabel read the fields set by OnInitializedAsync and are
 * evaluated on every render, so they must cope with a null _profile.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>
/// The signed-in account's profile summary — avatar/name/email up top with an
/// Edit-profile button, then a key field grid (title, department, office, phones,
/// manager), the MFA status and a Change-password button. Reads the account
/// service's GetCurrentUserProfile.
/// </summary>
public class ProfileCard : ComponentBase
{
    private const string CssScope = "b-ax2ycgeq9y";

    /// <summary>
    /// Set by dependency injection before initialization; OnInitializedAsync calls it once per
    /// component instance.
    /// </summary>
    [Inject] private IUsersController Users { get; set; } = default!;

    /// <summary>
    /// Null both while loading and after a failed or empty load; the render path tells these apart
    /// only through _loading.
    /// </summary>
    private AccountEdit? _profile;
    /// <summary>
    /// Starts true so the first render, which can happen while the service call is still pending,
    /// shows the spinner instead of the empty state.
    /// </summary>
    private bool _loading = true;
    private bool _mfaEnabled;
    private string? _mfaProvider;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            var detail = await Users.GetCurrentUserProfile();
            // A null detail leaves _profile null and MFA off. An exception skips these assignments
            // and keeps the same defaults, so both cases end in the Profile unavailable state once
            // _loading clears.
            _profile = detail?.Profile;
            _mfaEnabled = detail?.MfaEnabled ?? false;
            _mfaProvider = detail?.MfaProvider;
        }
        catch (Exception ex)
        {
            // Load failure → the empty state doesn't distinguish a real failure, but keep it debuggable.
            Console.Error.WriteLine("ProfileCard load failed: " + ex.Message);
        }
        finally { _loading = false; }
    }

    /// <summary>"email · job title" — whichever parts are present.</summary>
    private string Subtitle =>
        string.Join(" · ", new[] { _profile?.PrimaryEmailAddress, _profile?.JobTitle }
            .Where(s => !string.IsNullOrWhiteSpace(s)));

    /// <summary>"MFA on · Authenticator" / "MFA on" / "MFA off" for the pill.</summary>
    private string MfaLabel
    {
        get
        {
            if (!_mfaEnabled) return "MFA off";
            return string.IsNullOrEmpty(_mfaProvider) ? "MFA on" : "MFA on · " + _mfaProvider;
        }
    }

    /// <summary>Display name — the profile's DisplayName, else first + last name.</summary>
    private string DisplayName
    {
        get
        {
            if (_profile == null) return "";
            // A whitespace-only DisplayName counts as missing and falls through to the name parts.
            if (!string.IsNullOrWhiteSpace(_profile.DisplayName)) return _profile.DisplayName!;
            // Concatenation treats null parts as empty. FirstName "Ana" with a null LastName gives
            // "Ana ", which Trim turns into "Ana"; both null give " ", which trims to empty.
            var full = (_profile.FirstName + " " + _profile.LastName).Trim();
            // With no usable name parts the account name is used, or an empty string if that is
            // null too.
            return string.IsNullOrEmpty(full) ? (_profile.AccountName ?? "") : full;
        }
    }

    /// <summary>
    /// The body is handed to Card as a RenderFragment, so RenderCardBody runs inside Card's render
    /// and numbers its own sequence from 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Card>(0);
        builder.AddComponentParameter(1, "Class", "workspace-card profile-card");
        builder.AddComponentParameter(2, "ChildContent", new RenderFragment(RenderCardBody));
        builder.CloseComponent();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "profile-top");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "profile-header-main");
        builder.AddAttribute(5, CssScope);

        // While loading, DisplayName is empty, so the avatar and heading receive an empty name
        // until the profile arrives.
        builder.OpenComponent<Avatar>(6);
        builder.AddComponentParameter(7, "Name", DisplayName);
        builder.AddComponentParameter(8, "Role", Avatar.AvatarRole.Customer);
        builder.AddComponentParameter(9, "Size", 56);
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "profile-identity");
        builder.AddAttribute(12, CssScope);

        builder.OpenElement(13, "h3");
        builder.AddAttribute(14, "class", "profile-name");
        builder.AddAttribute(15, CssScope);
        builder.AddContent(16, DisplayName);
        builder.CloseElement();

        builder.OpenElement(17, "p");
        builder.AddAttribute(18, "class", "profile-sub");
        builder.AddAttribute(19, CssScope);
        builder.AddContent(20, Subtitle);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Button>(21);
        builder.AddComponentParameter(22, "Style", ButtonStyle.OutlinePrimary);
        builder.AddComponentParameter(23, "Size", ButtonSize.Small);
        builder.AddComponentParameter(24, "NavigateUrl", "/account/edit");
        builder.AddComponentParameter(25, "ChildContent", new RenderFragment(b => b.AddContent(0, "Edit profile")));
        builder.CloseComponent();

        builder.CloseElement();

        // The early return keeps the header visible but skips everything after it.
        if (_loading)
        {
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "workspace-loading");
            builder.AddAttribute(28, CssScope);
            builder.OpenComponent<Spinner>(29);
            builder.CloseComponent();
            builder.AddContent(30, " ");
            builder.OpenElement(31, "span");
            builder.AddAttribute(32, CssScope);
            builder.AddContent(33, "Loading profile…");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // This is reached only after loading has finished, so a null profile here means the load
        // failed or returned nothing.
        if (_profile == null)
        {
            builder.OpenComponent<EmptyState>(34);
            builder.AddComponentParameter(35, "Title", "Profile unavailable");
            builder.AddComponentParameter(36, "Body", "We couldn't load your profile right now.");
            builder.AddComponentParameter(37, "IconClass", "fal fa-user");
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(38, "dl");
        builder.AddAttribute(39, "class", "profile-grid");
        builder.AddAttribute(40, CssScope);
        // RenderField uses three sequence numbers per call, so the starting numbers step by 3. The
        // call at 41 covers 41-43, and the last call at 56 uses up to 58, which is why the next
        // element starts at 59.
        RenderField(builder, 41, "Title", _profile.JobTitle);
        RenderField(builder, 44, "Department", _profile.Department);
        RenderField(builder, 47, "Office", _profile.Office);
        RenderField(builder, 50, "Office phone", _profile.BusinessPhone);
        RenderField(builder, 53, "Mobile", _profile.MobilePhone);
        RenderField(builder, 56, "Manager", null);
        builder.CloseElement();

        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "profile-actions");
        builder.AddAttribute(61, CssScope);

        builder.OpenElement(62, "span");
        builder.AddAttribute(63, "class", "profile-mfa");
        builder.AddAttribute(64, CssScope);
        builder.OpenElement(65, "i");
        builder.AddAttribute(66, "class", "fal fa-lock mr-1");
        builder.AddAttribute(67, CssScope);
        builder.CloseElement();
        builder.AddContent(68, " ");
        builder.AddContent(69, MfaLabel);
        builder.CloseElement();

        builder.OpenComponent<Button>(70);
        builder.AddComponentParameter(71, "Style", ButtonStyle.OutlineSecondary);
        builder.AddComponentParameter(72, "Size", ButtonSize.Small);
        builder.AddComponentParameter(73, "NavigateUrl", "/account/change-password");
        builder.AddComponentParameter(74, "ChildContent", new RenderFragment(b => b.AddContent(0, "Change password")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Emits one ProfileField at sequence, sequence+1 and sequence+2. Callers must leave a gap of
    /// three between calls so the numbers stay unique and fixed within the body.
    /// </summary>
    private static void RenderField(RenderTreeBuilder builder, int sequence, string label, string? value)
    {
        builder.OpenComponent<ProfileField>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", label);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.CloseComponent();
    }
}
