/*
 * Edits a user principal name as an account text box plus a DomainSelector, keeping the parts in
 * the internal Email object. OnParametersSet copies the UserPrincipalName parameter into
 * Email.Email on each parameter update, or uses "@" plus the current domain when the parameter is
 * empty. The two change handlers update AccountName or DomainName only when the value really
 * differs. They then call OnEmailChangedInternal, which raises UserPrincipalNameChanged with
 * Email.Email and EmailChanged with Email. It calls NotifyFieldChanged only for changes that are
 * not the first domain assignment.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress
{
    public class UserPrincipalNameEditor : EditorComponentBase
    {
        private OrganizationDomainNameUi _domain = new();

        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        public bool ShowOnlyMosDomains { get; set; }

        [Parameter]
        public bool IsNotUploadDomains { get; set; }

        /// <summary>
        /// Not a parameter; this component owns the instance and only its properties change.
        /// </summary>
        public OrgEmailAddress Email { get; } = new();

        [Parameter]
        public EventCallback<OrgEmailAddress> EmailChanged { get; set; }

        [Parameter]
        public string UserPrincipalName { get; set; }

        [Parameter]
        public EventCallback<string> UserPrincipalNameChanged { get; set; }

        [Parameter]
        public bool UseDropdownSelector { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-group");
            // The same scoped-style attribute is added to every rendered element and to the inline
            // markup.
            builder.AddAttribute(2, "b-p73z7wv4cd");

            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "text");
            builder.AddAttribute(5, "class", "form-control upn-form-control");
            builder.AddAttribute(6, "value", Email.AccountName);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnAccountNameChanged));
            builder.AddAttribute(8, "b-p73z7wv4cd");
            builder.CloseElement();

            builder.AddMarkupContent(9, "\r\n    ");
            builder.AddMarkupContent(10, "<div class=\"input-group-append input-group-append\" b-p73z7wv4cd><span class=\"input-group-text\" b-p73z7wv4cd><i class=\"brilalin-dog\" b-p73z7wv4cd></i></span></div>\r\n    ");

            builder.OpenComponent<DomainSelector>(11);
            builder.AddComponentParameter(12, "Class", "input-group-append");
            builder.AddComponentParameter(13, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(14, "OrganizationDomain", _domain);
            builder.AddComponentParameter(15, "InitialDomainName", Email.DomainName);
            builder.AddComponentParameter(16, "OrganizationDomainChanged", EventCallback.Factory.Create<OrganizationDomainNameUi>(this, OnDomainChanged));
            builder.AddComponentParameter(17, "IsNotUploadDomains", IsNotUploadDomains);
            builder.AddComponentParameter(18, "ShowOnlyMosDomains", ShowOnlyMosDomains);
            builder.AddComponentParameter(19, "UseDropdownSelector", UseDropdownSelector);
            builder.CloseComponent();

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            Email.Email = string.IsNullOrEmpty(UserPrincipalName) 
                ? $"@{Email.DomainName}" 
                : UserPrincipalName;
        }


        private async Task OnDomainChanged(OrganizationDomainNameUi arg)
        {
            _domain = arg;

            var domainName = arg.DomainName;
            // Captured before the assignment: the first domain the selector reports, with no
            // domain set yet, counts as initialization and skips NotifyFieldChanged.
            var isInit = string.IsNullOrEmpty(Email.DomainName);
            // Repeated reports of the same domain raise no callbacks.
            if (Email.DomainName != domainName)
            {
                Email.DomainName = domainName;

                await OnEmailChangedInternal(isInit);
            }
        }

        private async Task OnAccountNameChanged(ChangeEventArgs arg)
        {
            var accountName = arg.Value
                ?.ToString()
                ?.Replace(" ", "" )
                .Split('@').First();

            if (Email.AccountName != accountName)
            {
                Email.AccountName = accountName;

                // A typed account change is always a user edit, so isInit is false.
                await OnEmailChangedInternal(false);
            }
        }

        /// <summary>
        /// Raises both callbacks in every case, including initialization; isInit defaults to true.
        /// </summary>
        protected virtual async Task OnEmailChangedInternal(bool isInit = true)
        {
            // Sends Email.Email, the value last set in OnParametersSet.
            await UserPrincipalNameChanged.InvokeAsync(Email.Email);
            await EmailChanged.InvokeAsync(Email);

            if (!isInit)
            {
                NotifyFieldChanged();
            }
        }
    }
}
