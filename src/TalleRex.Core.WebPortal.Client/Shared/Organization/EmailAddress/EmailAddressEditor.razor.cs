/*
 * Renders an email editor as a text box for the account part, a fixed "@" label and a
 * DomainSelector for the domain part. The component edits the bound Email object in place. A typed
 * account name or a selected domain each updates the matching property and then calls
 * OnEmailChangedInternal. That method passes the same Email instance to the parent through
 * EmailChanged and then calls NotifyFieldChanged. Every edit triggers both steps, even when the
 * value did not change.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress
{
    public class EmailAddressEditor: EditorComponentBase
    {
        /// <summary>
        /// Last domain reported by the selector, passed back to it as OrganizationDomain on every
        /// render.
        /// </summary>
        private OrganizationDomainNameUi _domain = new();

        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        public bool ShowOnlyMosDomains { get; set; }

        [Parameter]
        public bool IsNotUploadDomains { get; set; }

        /// <summary>
        /// Mutated in place by the change handlers, so the parent's own instance changes too when
        /// the parent passed one in.
        /// </summary>
        [Parameter]
        public OrgEmailAddress Email { get; set; } = new();

        [Parameter]
        public EventCallback<OrgEmailAddress> EmailChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diffing can match elements between
            // renders.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-group");

            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "text");
            builder.AddAttribute(4, "class", "form-control");
            builder.AddAttribute(5, "value", Email.AccountName);
            builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnAccountNameChanged));
            builder.CloseElement();

            builder.AddMarkupContent(7, "\r\n    ");
            builder.AddMarkupContent(8, "<div class=\"input-group-append input-group-append\"><span class=\"input-group-text\">@</span></div>\r\n    ");

            builder.OpenComponent<DomainSelector>(9);
            builder.AddComponentParameter(10, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(11, "OrganizationDomain", _domain);
            builder.AddComponentParameter(12, "Class", "input-group-append");
            // Seeds the selector with the current domain, so an existing address opens with its
            // domain selected.
            builder.AddComponentParameter(13, "InitialDomainName", Email.DomainName);
            builder.AddComponentParameter(14, "OrganizationDomainChanged", EventCallback.Factory.Create<OrganizationDomainNameUi>(this, OnDomainChanged));
            builder.AddComponentParameter(15, "IsNotUploadDomains", IsNotUploadDomains);
            builder.AddComponentParameter(16, "ShowOnlyMosDomains", ShowOnlyMosDomains);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private async Task OnDomainChanged(OrganizationDomainNameUi arg)
        {
            _domain = arg;
            Email.DomainName = arg.DomainName;

            await OnEmailChangedInternal();
        }

        private async Task OnAccountNameChanged(ChangeEventArgs arg)
        {
            // A null change value leaves AccountName null rather than throwing.
            Email.AccountName = arg.Value?.ToString();

            await OnEmailChangedInternal();
        }

        /// <summary>
        /// Overridable hook; the parent callback is awaited before NotifyFieldChanged runs.
        /// </summary>
        protected virtual async Task OnEmailChangedInternal()
        {
            if (EmailChanged.HasDelegate)
            {
                await EmailChanged.InvokeAsync(Email);
            }

            NotifyFieldChanged();
        }
    }
}
