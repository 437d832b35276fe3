/*
 * Renders the contact-information part of a user creation form by building the render tree by
 * hand. The layout is first name and initials side by side, then last name, external email and
 * notes, then home phone and pager side by side, web page, and birth and hire dates side by side.
 * Each field sits in a labelled editor tied to a property of the shared creation model, and edits
 * write straight into that model. Editing any of the three name fields rebuilds DisplayName from
 * them. When the cascading page raises its organization-user-changed event, the section copies
 * that user's contact fields into the model and re-renders; the handler added at initialization is
 * removed on disposal.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Text;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public class SectionContactInfo : ComponentBase, IDisposable
    {
        [Parameter]
        public Dto.Organizations.Organization.ActiveUsers.CreateUser.OrgUserCreationModel Model { get; set; }

        /// <summary>
        /// Page is null when no cascading value named "Page" is supplied, so both subscribing and
        /// unsubscribing check for it first.
        /// </summary>
        [CascadingParameter(Name = "Page")]
        protected Create Page { get; set; }

        [Parameter]
        public int OrgItemId { get; set; }

        protected override void OnInitialized()
        {
            if (Page is not null)
            {
                Page.OnOrganizationUserChanged += ApplyOrganizationUser;
            }

            base.OnInitialized();
        }

        /// <summary>
        /// The fromRemoteAd flag is not read here. Birth and hire dates are not copied, so they
        /// keep whatever was entered. The display name is rebuilt because the name fields are set
        /// directly rather than through the Update methods. The re-render is requested explicitly
        /// because this runs from the page's event, not from one of this component's own callbacks.
        /// </summary>
        private Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
        {
            Model.FirstName = user.FirstName;
            Model.Initials = user.Initials;
            Model.LastName = user.LastName;
            Model.ExternalEmail = user.ExternalEmail;
            Model.Notes = user.Notes;
            Model.HomePhone = user.HomePhone;
            Model.Pager = user.Pager;
            Model.WebPage = user.WebPage;
            UpdateDisplayName();
            StateHasChanged();
            return Task.CompletedTask;
        }

        private void UpdateFirstName(string value)
        {
            Model.FirstName = value;
            UpdateDisplayName();
        }

        private void UpdateInitials(string value)
        {
            Model.Initials = value;
            UpdateDisplayName();
        }

        private void UpdateLastName(string value)
        {
            Model.LastName = value;
            UpdateDisplayName();
        }

        /// <summary>
        /// Blank or null parts are skipped, so no double spaces appear, and the trailing space left
        /// by the last append is trimmed. Example: FirstName " Ann ", Initials "" and LastName
        /// "Lee" give "Ann Lee"; three blank parts give an empty string.
        /// </summary>
        private void UpdateDisplayName()
        {
            var displayName = new StringBuilder();

            AppendNamePart(displayName, Model.FirstName);
            AppendNamePart(displayName, Model.Initials);
            AppendNamePart(displayName, Model.LastName);

            Model.DisplayName = displayName.ToString().Trim();
        }

        private static void AppendNamePart(StringBuilder displayName, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                displayName.Append(value.Trim()).Append(' ');
            }
        }

        /// <summary>
        /// Removing the handler stops the page's event from calling into, and keeping a reference
        /// to, a section that is gone.
        /// </summary>
        public void Dispose()
        {
            if (Page is not null)
            {
                Page.OnOrganizationUserChanged -= ApplyOrganizationUser;
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals per call site, as Blazor's diffing expects. Each
        /// helper opens a region, so its inner sequence numbers can restart at 0 without clashing
        /// with these outer ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "field-row");
            // The expression tells the labelled editor which model property it labels, and the
            // fragment supplies the actual input.
            AddColumn(builder, 2, () => Model.FirstName, NameInput(() => Model.FirstName, UpdateFirstName));
            AddColumn(builder, 3, () => Model.Initials, NameInput(() => Model.Initials, UpdateInitials));
            builder.CloseElement();

            AddEditor(builder, 4, () => Model.LastName, NameInput(() => Model.LastName, UpdateLastName));
            AddEditor(builder, 5, () => Model.ExternalEmail, ExternalEmailInput());
            AddEditor(builder, 6, () => Model.Notes, NotesInput());

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "field-row");
            AddColumn(builder, 9, () => Model.HomePhone, TextField(() => Model.HomePhone, value => Model.HomePhone = value));
            AddColumn(builder, 10, () => Model.Pager, TextField(() => Model.Pager, value => Model.Pager = value));
            builder.CloseElement();

            AddEditor(builder, 11, () => Model.WebPage, TextField(() => Model.WebPage, value => Model.WebPage = value));

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "field-row");
            AddColumn(builder, 14, () => Model.BirthDate, DateField(() => Model.BirthDate, value => Model.BirthDate = value));
            AddColumn(builder, 15, () => Model.HireDate, DateField(() => Model.HireDate, value => Model.HireDate = value));
            builder.CloseElement();
        }

        private void AddColumn<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "field-col");
            AddEditor(builder, 2, field, editor);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", editor);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// This differs from TextField only by passing BindOnInput as true. It is used for the
        /// three name fields, whose setters also rebuild DisplayName.
        /// </summary>
        private RenderFragment NameInput(Func<string> getValue, Action<string> setValue) => builder =>
        {
            builder.OpenComponent<TextInput<string>>(0);
            // The getter is called while the fragment renders, not when the fragment is created,
            // so each render shows the model's current value.
            builder.AddComponentParameter(1, "Value", getValue());
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(3, "BindOnInput", true);
            builder.CloseComponent();
        };

        private RenderFragment TextField(Func<string> getValue, Action<string> setValue) => builder =>
        {
            builder.OpenComponent<TextInput<string>>(0);
            builder.AddComponentParameter(1, "Value", getValue());
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        };

        private RenderFragment ExternalEmailInput() => builder =>
        {
            builder.OpenComponent<TextInput<string>>(0);
            // The email box is disabled only when the user is an Office 365 user and an Exchange
            // Online license is selected. Both flags are read on every render, so changing them
            // takes effect the next time this section renders.
            builder.AddComponentParameter(1, "Disabled", Model.IsO365User && Model.IsExchangeOnlineLicenseSelected);
            builder.AddComponentParameter(2, "Value", Model.ExternalEmail);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ExternalEmail = value));
            builder.CloseComponent();
        };

        private RenderFragment NotesInput() => builder =>
        {
            builder.OpenComponent<TextAreaInput>(0);
            builder.AddComponentParameter(1, "Class", "active-user-notes");
            builder.AddComponentParameter(2, "Value", Model.Notes);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Notes = value));
            builder.CloseComponent();
        };

        /// <summary>
        /// The nullable DateTime lets a birth or hire date stay empty, and the setter stores null
        /// as it is.
        /// </summary>
        private RenderFragment DateField(Func<DateTime?> getValue, Action<DateTime?> setValue) => builder =>
        {
            builder.OpenComponent<DateInput>(0);
            builder.AddComponentParameter(1, "Value", getValue());
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.CloseComponent();
        };
    }
}
