/*
 * Renders one labelled nullable number input bound to DefaultMaxAgeOfArchives. Changes are written
 * straight back onto the Model object the parent passed in, and nothing is rendered while Model is
 * null.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components;

public class OrganizationUsersArchivesPolicyEditor : ComponentBase
{
    [Parameter] public OrgUsersArchivesPolicyUi? Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The null-forgiving Model! uses below depend on this check having passed during the same
        // render.
        if (Model == null)
        {
            return;
        }

        builder.OpenComponent<EditorWithLabelFor<int?>>(0);
        builder.AddComponentParameter(1, "For",
            (Expression<Func<int?>>)(() => Model!.DefaultMaxAgeOfArchives));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<NumberInput<int?>>(3);
            input.AddComponentParameter(4, "Value", Model!.DefaultMaxAgeOfArchives);
            input.AddComponentParameter(5, "ValueChanged",
                EventCallback.Factory.Create<int?>(this, value => Model!.DefaultMaxAgeOfArchives = value));
            input.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
