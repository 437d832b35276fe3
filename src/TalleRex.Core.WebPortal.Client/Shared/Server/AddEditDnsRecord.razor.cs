/*
 * Edits one DNS record held in GlobalDnsRecord. BuildRenderTree draws labelled inputs whose change
 * callbacks write straight back into that object, and SaveDnsRecord sends the object to
 * IServerController as either an add or an update. Which inputs appear depends on RecordType, so
 * changing the type re-renders the form with a different set of fields. Until a record is
 * supplied, the component shows only a spinner. AddTextInput and AddNumberInput each use three
 * sequence numbers, starting at the one passed in, so callers leave gaps of three between
 * components.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Server
{
    public partial class AddEditDnsRecord : ComponentBase
    {
        /// <summary>
        /// Every input writes into this instance directly, so a parent holding the same object sees
        /// edits before any save. When it is null, the component renders a spinner and
        /// SaveDnsRecord returns without doing anything.
        /// </summary>
        [Parameter]
        public GlobalDnsRecordUi GlobalDnsRecord { get; set; }

        /// <summary>
        /// This is passed only to AddDnsRecord; updates ignore it.
        /// </summary>
        [Parameter]
        public bool IsServiceDnsRecordsByPackageId { get; set; }

        /// <summary>
        /// ServerId and PackageId are used only to feed the IP address picker shown for A and AAAA
        /// records.
        /// </summary>
        [Parameter]
        public int ServerId { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        [Inject]
        protected IServerController ServerController { get; set; }

        /// <summary>
        /// A RecordId of 0 marks a record that is not yet stored, so it is added; any other id
        /// updates the existing record. For example, RecordId 0 calls AddDnsRecord and toasts
        /// AddDNSRecordSuccess, while RecordId 42 calls UpdateDnsRecord. Exceptions from either
        /// call are shown as an error toast and not rethrown, so the awaiting caller gets a
        /// completed task either way.
        /// </summary>
        public async Task SaveDnsRecord()
        {
            if (GlobalDnsRecord == null)
            {
                return;
            }

            try
            {
                if (GlobalDnsRecord.RecordId == 0)
                {
                    await ServerController.AddDnsRecord(GlobalDnsRecord, IsServiceDnsRecordsByPackageId);
                    await JsHelper.ToastSuccess(Js, this.Localize("AddDNSRecordSuccess"));
                }
                else
                {
                    await ServerController.UpdateDnsRecord(GlobalDnsRecord);
                    await JsHelper.ToastSuccess(Js, this.Localize("UpdateDNSRecordSuccess"));
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Returns the localized label for the record data field based on record type
        /// </summary>
        private string GetRecordDataLabel()
        {
            // A null record or a null RecordType makes the switch input null, which falls to the
            // generic label, as does any type other than A, AAAA and SRV.
            return GlobalDnsRecord?.RecordType switch
            {
                DnsRecordType.A => this.Localize("IpV4"),
                DnsRecordType.AAAA => this.Localize("IpV6"),
                DnsRecordType.SRV => this.Localize("HostOffer"),
                _ => this.Localize("RecordData")
            };
        }

        /// <summary>
        /// Sequence numbers are constants tied to each source position, which is what Blazor's
        /// diffing relies on. Gaps are left wherever a helper consumes three numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (GlobalDnsRecord != null)
            {
                builder.OpenComponent<EditorWithLabel>(0);
                builder.AddComponentParameter(1, "Label", this.Localize("RecordType"));
                builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderRecordTypeSelector);
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabel>(9);
                builder.AddComponentParameter(10, "Label", this.Localize("RecordName"));
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(childBuilder =>
                    AddTextInput(childBuilder, 12, GlobalDnsRecord.RecordName, value => GlobalDnsRecord.RecordName = value)));
                builder.CloseComponent();

                // This starts at 15 because the name input above used 12, 13 and 14.
                builder.OpenComponent<EditorWithLabel>(15);
                builder.AddComponentParameter(16, "Label", GetRecordDataLabel());
                builder.AddAttribute(17, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    AddTextInput(childBuilder, 18, GlobalDnsRecord.RecordData, value => GlobalDnsRecord.RecordData = value);

                    // For address records, the picker sits under the text box and stores its
                    // choice in IpAddressId, a field separate from RecordData. It starts at 21
                    // because the text input used 18 to 20.
                    if (GlobalDnsRecord.RecordType == DnsRecordType.A || GlobalDnsRecord.RecordType == DnsRecordType.AAAA)
                    {
                        childBuilder.OpenComponent<SelectIPAddress>(21);
                        childBuilder.AddComponentParameter(22, "ServerId", ServerId);
                        childBuilder.AddComponentParameter(23, "PackageId", PackageId);
                        childBuilder.AddComponentParameter(24, "Style", ButtonStyle.Secondary);
                        childBuilder.AddComponentParameter(25, "Class", "mt-2");
                        childBuilder.AddComponentParameter(26, "IPAdressId", GlobalDnsRecord.IpAddressId);
                        // The receiver is this component, so after the id is stored the form
                        // renders again.
                        childBuilder.AddComponentParameter(27, "IPAdressIdChanged",
                            EventCallback.Factory.Create<int>(this, value => GlobalDnsRecord.IpAddressId = value));
                        childBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();

                // NumberInput is built inline here instead of through AddNumberInput because MX
                // priority also needs the 0 to 999 bounds.
                if (GlobalDnsRecord.RecordType == DnsRecordType.MX)
                {
                    builder.OpenComponent<EditorWithLabel>(28);
                    builder.AddComponentParameter(29, "Label", this.Localize("MXPriority"));
                    builder.AddAttribute(30, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenComponent<NumberInput<int>>(31);
                        childBuilder.AddComponentParameter(32, "Min", 0);
                        childBuilder.AddComponentParameter(33, "Max", 999);
                        childBuilder.AddComponentParameter(34, "Value", GlobalDnsRecord.MxPriority);
                        childBuilder.AddComponentParameter(35, "ValueChanged",
                            EventCallback.Factory.Create<int>(this, value => GlobalDnsRecord.MxPriority = value));
                        childBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                // The three SRV fields take 39–41, 45–47 and 51–53, leaving 54 free for the
                // spinner branch.
                if (GlobalDnsRecord.RecordType == DnsRecordType.SRV)
                {
                    builder.OpenComponent<EditorWithLabel>(36);
                    builder.AddComponentParameter(37, "Label", this.Localize("SRVPriority"));
                    builder.AddAttribute(38, "ChildContent", (RenderFragment)(childBuilder =>
                        AddNumberInput(childBuilder, 39, GlobalDnsRecord.SrvPriority, value => GlobalDnsRecord.SrvPriority = value)));
                    builder.CloseComponent();

                    builder.OpenComponent<EditorWithLabel>(42);
                    builder.AddComponentParameter(43, "Label", this.Localize("Weight"));
                    builder.AddAttribute(44, "ChildContent", (RenderFragment)(childBuilder =>
                        AddNumberInput(childBuilder, 45, GlobalDnsRecord.SrvWeight, value => GlobalDnsRecord.SrvWeight = value)));
                    builder.CloseComponent();

                    builder.OpenComponent<EditorWithLabel>(48);
                    builder.AddComponentParameter(49, "Label", this.Localize("PortNumber"));
                    builder.AddAttribute(50, "ChildContent", (RenderFragment)(childBuilder =>
                        AddNumberInput(childBuilder, 51, GlobalDnsRecord.SrvPort, value => GlobalDnsRecord.SrvPort = value)));
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.OpenComponent<Spinner>(54);
                builder.AddComponentParameter(55, "DisplayLabel", true);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// This uses sequence, sequence + 1 and sequence + 2, which callers must keep free. Because
        /// the callback receiver is this component, the form re-renders once setValue has stored
        /// the new text.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
        {
            builder.OpenComponent<TextInput<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// This follows the same three-number layout as AddTextInput, for integer fields that have
        /// no Min or Max bounds.
        /// </summary>
        private void AddNumberInput(RenderTreeBuilder builder, int sequence, int value, Action<int> setValue)
        {
            builder.OpenComponent<NumberInput<int>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// The new type decides which fields appear on the next render: A or AAAA adds the address
        /// picker, MX adds the priority, and SRV adds priority, weight and port.
        /// </summary>
        private void SetRecordType(DnsRecordType? value)
        {
            GlobalDnsRecord.RecordType = value;
        }
    }
}
