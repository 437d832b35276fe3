/*
 * Renders offers as a nested bulleted list: each offer becomes a list item whose text joins the
 * display name with its term, billing plan and agreement type, and whose tooltip is the offer ID.
 * Prerequisite offers are rendered by a nested instance of this same component, sorted by display
 * name, so the tree recurses until an offer has none.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components;

public class List : ComponentBase
{
    [Parameter]
    public O365OfferWithPrerequisites[] Items { get; set; } = null!;

    private static string GetOfferText(O365OfferWithPrerequisites offer)
    {
        var text = $" {offer.TermDuration}/{offer.BillingPlan}/{offer.LicenseAgreementType.ToString()}";

        return offer.DisplayName + text;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null or empty array renders nothing, not even an empty ul, and this is also where the
        // recursion stops.
        if (Items == null || Items.Length == 0)
            return;

        builder.OpenElement(0, "ul");
        foreach (var offer in Items)
        {
            builder.OpenElement(1, "li");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "title", offer.OfferId);
            builder.AddContent(4, GetOfferText(offer));
            builder.AddMarkupContent(5, offer.NewCommerceHtmlLabel);
            builder.CloseElement();
            builder.CloseElement();

            if (offer.PrerequisiteOffers != null && offer.PrerequisiteOffers.Any())
            {
                builder.OpenComponent<List>(6);
                builder.AddComponentParameter(7, nameof(Items), offer.PrerequisiteOffers.OrderBy(x => x.DisplayName).ToArray());
                builder.CloseComponent();
            }
        }
        builder.CloseElement();
    }
}
