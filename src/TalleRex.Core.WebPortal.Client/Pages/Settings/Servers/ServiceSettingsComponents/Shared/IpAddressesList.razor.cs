/*
 * Blazor component that edits a comma-separated list of IP address ids held in Value. On
 * initialization it parses Value, looks up each id through IServerController.GetIpAddress and
 * keeps the displayable ones in _items keyed by id. The render tree lists each entry with a delete
 * link, followed by a SelectIPAddress component bound to _newItem and an Add button. Adding or
 * deleting rebuilds Value from the keys and raises ValueChanged, which is how a parent binding
 * sees the change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared
{
    public class IpAddressesList : ComponentBase
    {
        /// <summary>
        /// Id currently chosen in SelectIPAddress; zero means nothing is chosen, and AddIpAddress
        /// ignores zero.
        /// </summary>
        private int _newItem;
        /// <summary>
        /// Maps each address id to its display text. It is null until OnInitializedAsync creates
        /// it, which is why rendering checks for null.
        /// </summary>
        private Dictionary<int, string> _items;
        [Inject]
        private IServerController ServerController { get; set; }
        /// <summary>
        /// Comma-separated ids, such as "3,7"; entries that don't parse as int are skipped on load.
        /// </summary>
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public int ServerId { get; set; }
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        /// <summary>
        /// Builds the markup by hand; each call site keeps a fixed sequence number so the renderer
        /// can match nodes across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<IpAddressesList>(this, "ListeningIpAddresses", null));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(listBuilder =>
            {
                if (_items != null && _items.Any())
                {
                    listBuilder.OpenElement(3, "ul");
                    foreach (var item in _items)
                    {
                        listBuilder.OpenElement(4, "li");
                        listBuilder.OpenElement(5, "span");
                        listBuilder.AddAttribute(6, "class", "mr-6");
                        listBuilder.AddContent(7, item.Value);
                        listBuilder.CloseElement();
                        listBuilder.AddMarkupContent(8, " ");
                        listBuilder.OpenComponent<LinkButton>(9);
                        listBuilder.AddComponentParameter(10, "IconClass", IconsHelper.Class(IconUi.Delete));
                        listBuilder.AddComponentParameter(11, "Title", LocalizationHelper.Localize<IpAddressesList>(this, "Delete", null));
                        // Captures this entry's key so the click removes exactly this entry.
                        listBuilder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => DeleteItemButtonHandler(item.Key)));
                        listBuilder.CloseComponent();
                        listBuilder.CloseElement();
                    }
                    listBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(13, " ");
            builder.OpenComponent<FormGroup>(14);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                groupBuilder.OpenComponent<SelectIPAddress>(16);
                groupBuilder.AddComponentParameter(17, "ServerId", ServerId);
                groupBuilder.AddComponentParameter(18, "Style", ButtonStyle.Secondary);
                groupBuilder.AddComponentParameter(19, "IPAdressId", _newItem);
                // Only stores the chosen id; nothing is added until the Add button is clicked.
                groupBuilder.AddComponentParameter(20, "IPAdressIdChanged", EventCallback.Factory.Create<int>(this, (int value) =>
                {
                    _newItem = value;
                }));
                groupBuilder.CloseComponent();
                groupBuilder.AddMarkupContent(21, " ");
                groupBuilder.OpenComponent<Button>(22);
                groupBuilder.AddComponentParameter(23, "IconClass", IconsHelper.Class(IconUi.Add));
                groupBuilder.AddComponentParameter(24, "Style", ButtonStyle.Success);
                // Adds whichever id is currently chosen; AddIpAddress ignores zero and ids that
                // are already listed.
                groupBuilder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, async () =>
                {
                    await AddIpAddress(_newItem);
                }));
                groupBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(27, LocalizationHelper.Localize<IpAddressesList>(this, "Add", null));
                }));
                groupBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // For example, Value "3,x,7" yields the parts 3, x and 7; x fails int.TryParse and is
            // skipped.
            var items = string.IsNullOrEmpty(Value) ? new List<string>() : Value.Split(',').ToList();

            _items = new Dictionary<int, string>();

            foreach (var item in items)
            {
                if (int.TryParse(item, out int id))
                {
                    // Lookups run one at a time, and each one that adds an entry rewrites Value
                    // and raises ValueChanged. For example, "3,3,9" with 9 not found ends as "3",
                    // so loading can report a normalized Value back.
                    await AddIpAddress(id);
                }
            }
            await base.OnInitializedAsync();
        }

        private async Task DeleteItemButtonHandler(int key)
        {
            if (_items.ContainsKey(key))
            {
                _items.Remove(key);
                await UpdateItems();
            }
        }
        private async Task UpdateItems()
        {
            // Joins the remaining keys with commas, so keys 3 and 7 give "3,7"; no keys give an
            // empty string rather than null.
            Value = _items != null && _items.Any() ? string.Join(',', _items.Select(x => x.Key)) : string.Empty;

            await ValueChanged.InvokeAsync(Value);
        }

        /// <summary>
        /// Looks up one address id and adds its display text; zero and duplicate ids return before
        /// any server call.
        /// </summary>
        private async Task AddIpAddress(int addressId)
        {
            if (addressId == 0 || _items.ContainsKey(addressId))
            {
                return;
            }

            // An exception from this call propagates to the caller; during initialization it stops
            // the remaining ids from loading.
            var newItem = await ServerController.GetIpAddress(addressId);

            // A null result adds nothing and leaves Value unchanged.
            if (newItem != null)
            {
                string addr = newItem.ExternalIP;
                if (!string.IsNullOrEmpty(newItem.InternalIP) && newItem.InternalIP != newItem.ExternalIP)
                {
                    addr += $" ({newItem.InternalIP})";
                }

                // An address without any external or internal text is not added, so its id is
                // dropped from Value.
                // Stored under the id the server returned, which is what the duplicate check and
                // Value use.
                if (!string.IsNullOrEmpty(addr) && _items.TryAdd(newItem.AddressId, addr))
                {
                    // Value and ValueChanged are updated only when an entry was actually added.
                    await UpdateItems();
                }
            }
        }
    }
}
