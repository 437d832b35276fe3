/*
 * Shows a list of IP address strings as one text area and turns each edit back into a list. For
 * display the array is joined with newlines. Each change is split on whitespace, trimmed, cleared
 * of blank entries and de-duplicated. The result is stored in IpAddresses and reported through
 * IpAddressesChanged.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components
{
    public class PrivateIpAddressesEditor : ComponentBase
    {
        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public string[] IpAddresses { get; set; } = [];

        [Parameter]
        public EventCallback<string[]> IpAddressesChanged { get; set; }

        private async Task OnValueChanged(string value)
        {
            if (value != null)
            {
                // Splitting "\r\n" leaves an empty piece between the two characters, so the
                // whitespace filter below is needed.
                var items = value.Split(['\n', '\r', ' ', '\t'])
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .Distinct()
                    .ToArray();

                // Assigning the list here lets this component's next render show the cleaned list,
                // one address per line.
                IpAddresses = items;
                await IpAddressesChanged.InvokeAsync(items);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TextAreaInput>(0);
            builder.AddComponentParameter(1, "Value", string.Join("\n", IpAddresses));
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            builder.AddComponentParameter(3, "Disabled", Disabled);
            builder.CloseComponent();
        }
    }
}
