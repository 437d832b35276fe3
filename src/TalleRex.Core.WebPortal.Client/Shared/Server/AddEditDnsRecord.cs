// Written from its caller (the record type field of BuildRenderTree), with the SetRecordType setter the class keeps for it.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Shared.Server
{
    public partial class AddEditDnsRecord
    {
        /// <summary>
        /// The record type dropdown; a change goes through SetRecordType.
        /// </summary>
        private void RenderRecordTypeSelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DropdownEnum<DnsRecordType>>(0);
            builder.AddComponentParameter(1, "Value", GlobalDnsRecord.RecordType);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<DnsRecordType?>(this, SetRecordType));
            builder.CloseComponent();
        }
    }
}
