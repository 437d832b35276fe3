/*
 * Shows the license's holder and validity details as a column of read-only labelled text fields
 * inside a collapsible panel, followed by up to two quota displays. Each field goes through
 * AddReadOnlyField, which pairs an expression naming the License property for the label with the
 * value to show. A quota display appears only for a quota collection that is not null, and each
 * receives a delegate that returns a list copy of its collection.
 */
using System.Linq;
using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Licensing
{
  public class LicenseQuotas : ComponentBase
  {
    protected override void OnParametersSet()
    {
      StateHasChanged();
      base.OnParametersSet();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
      __builder.OpenComponent<CollapsedPanel>(0);
      __builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        header.AddContent(2, LocalizationHelper.Localize<LicenseQuotas>(this, "LicenseQuotas"))));
      __builder.AddAttribute(3, "Body", (RenderFragment)(body =>
      {
        // License must be set before the panel renders its body, since this first field already
        // dereferences it; a null License throws here.
        AddReadOnlyField(body, 4, () => License.Name, License.Name);
        body.AddMarkupContent(5, "\r\n    ");
        // The type arguments are explicit because the label targets the CountryUi property while
        // the text shows its Name as a string; with no country set the input gets null.
        AddReadOnlyField<CountryUi, string>(body, 6, () => License.Country, License.Country?.Name);
        body.AddMarkupContent(7, "\r\n    ");
        AddReadOnlyField(body, 8, () => License.CompanyName, License.CompanyName);
        body.AddMarkupContent(9, "\r\n    ");
        AddReadOnlyField(body, 10, () => License.City, License.City);
        body.AddMarkupContent(11, "\r\n    ");
        AddReadOnlyField(body, 12, () => License.LicenseTemplate, License.LicenseTemplate);
        body.AddMarkupContent(13, "\r\n    ");
        AddReadOnlyField(body, 14, () => License.State, License.State);
        body.AddMarkupContent(15, "\r\n    ");
        AddReadOnlyField(body, 16, () => License.CreatedDate, License.CreatedDate);
        body.AddMarkupContent(17, "\r\n    ");
        AddReadOnlyField(body, 18, () => License.Phone, License.Phone);
        body.AddMarkupContent(19, "\r\n    ");
        AddReadOnlyField(body, 20, () => License.ExpirationDate, License.ExpirationDate);
        body.AddMarkupContent(21, "\r\n    ");
        AddReadOnlyField(body, 22, () => License.Fax, License.Fax);
        body.AddMarkupContent(23, "\r\n    ");
        AddReadOnlyField(body, 24, () => License.Email, License.Email);
        body.AddMarkupContent(25, "\r\n    ");
        AddReadOnlyField(body, 26, () => License.Website, License.Website);
        body.AddMarkupContent(27, "\r\n    ");
        AddReadOnlyField(body, 28, () => License.Address, License.Address);

        if (License.AccountManagementQuotas != null)
        {
          // The two displays use different sequence numbers, 29 and 31, so the diff can tell them
          // apart when only one collection is present.
          body.OpenComponent<DisplayQuotas>(29);
          body.AddComponentParameter(30, "ExternalQuotaGroups",
            new Func<Task<List<DataSetQuotaGroupUi>>>(() => Task.FromResult(License.AccountManagementQuotas.ToList())));
          body.CloseComponent();
        }

        if (License.Quotas != null)
        {
          body.OpenComponent<DisplayQuotas>(31);
          body.AddComponentParameter(32, "ExternalQuotaGroups",
            new Func<Task<List<DataSetQuotaGroupUi>>>(() => Task.FromResult(License.Quotas.ToList())));
          body.CloseComponent();
        }
      }));
      __builder.CloseComponent();
    }

    private static void AddReadOnlyField<TField, TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TField>> field, TValue value)
    {
      // The region gives the helper's fixed sequence numbers 0 to 5 their own scope, so calls made
      // with 4, 6, 8 and so on never clash with the caller's numbers or with each other.
      builder.OpenRegion(sequence);
      builder.OpenComponent<EditorWithLabelFor<TField>>(0);
      builder.AddComponentParameter(1, "For", field);
      builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
      {
        input.OpenComponent<TextInput<TValue>>(3);
        // The value is captured at render time, so the input shows the value from the latest
        // render; no change callback is passed.
        input.AddComponentParameter(4, "Value", value);
        input.AddComponentParameter(5, "ReadOnly", true);
        input.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseRegion();
    }

    /// <summary>
    ///   The full <see cref="LicenseFileUi" /> model.
    /// </summary>
    [Parameter]
    public LicenseFileUi License { get; set; }
  }
}
