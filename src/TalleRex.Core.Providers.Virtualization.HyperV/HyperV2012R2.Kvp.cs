using System.Collections;
using System.Management.Automation;
using System.Xml.Linq;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// Key-value pair exchange with the guest: Msvm_KvpExchangeComponent (reading) and the management
// service's Add/Remove/ModifyKvpItems (writing), through WMI.
public partial class HyperV2012R2
{
    /// <summary>The items the guest published (GuestExchangeItems).</summary>
    public virtual KvpExchangeDataItem[] GetKVPItems(string virtualMachineId)
        => GetKvpItems(virtualMachineId, "GuestExchangeItems");

    /// <summary>The items the integration services publish about the guest (its OS, name, addresses).</summary>
    public virtual KvpExchangeDataItem[] GetStandardKVPItems(string virtualMachineId)
        => GetKvpItems(virtualMachineId, "GuestIntrinsicExchangeItems");

    public virtual JobResult AddKVPItems(string virtualMachineId, KvpExchangeDataItem[] items)
        => ChangeKvpItems(virtualMachineId, "AddKvpItems", items);

    /// <summary>Removes the host's items with these names (data is not compared).</summary>
    public virtual JobResult RemoveKVPItems(string virtualMachineId, string[] itemNames)
        => ChangeKvpItems(virtualMachineId, "RemoveKvpItems",
            itemNames.Select(n => new KvpExchangeDataItem { Name = n, Data = string.Empty }).ToArray());

    public virtual JobResult ModifyKVPItems(string virtualMachineId, KvpExchangeDataItem[] items)
        => ChangeKvpItems(virtualMachineId, "ModifyKvpItems", items);

    private KvpExchangeDataItem[] GetKvpItems(string virtualMachineId, string property)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        var component = WmiHelper.GetInstances(powerShellManager, "Msvm_KvpExchangeComponent",
            "SystemName=" + WmiHelper.WqlLiteral(virtualMachineId)).FirstOrDefault();
        // A VM whose guest never ran the KVP service has no items.
        if (component?.GetProperty(property) is not IEnumerable items)
            return Array.Empty<KvpExchangeDataItem>();
        return items.Cast<object>().Select(i => ParseKvpItem(i.ToString()!)).ToArray();
    }

    private JobResult ChangeKvpItems(string virtualMachineId, string method, KvpExchangeDataItem[] items)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        var result = WmiHelper.InvokeManagementService(powerShellManager, method, new Hashtable
        {
            ["TargetSystem"] = WmiHelper.GetComputerSystem(powerShellManager, virtualMachineId).BaseObject,
            ["DataItems"] = items.Select(FormatKvpItem).ToArray()
        });
        return WmiHelper.ToJobResult(result, method);
    }

    /// <summary>
    /// One item as WMI hands it out: an embedded Msvm_KvpExchangeDataItem instance in CIM-XML,
    /// whose PROPERTY elements named Name and Data hold the VALUE.
    /// </summary>
    protected static KvpExchangeDataItem ParseKvpItem(string embeddedInstance)
    {
        var instance = XElement.Parse(embeddedInstance);
        string? Value(string name) => instance.Elements("PROPERTY")
            .FirstOrDefault(p => (string?)p.Attribute("NAME") == name)?.Element("VALUE")?.Value;
        return new KvpExchangeDataItem { Name = Value("Name")!, Data = Value("Data") ?? string.Empty };
    }

    /// <summary>
    /// The item as the embedded Msvm_KvpExchangeDataItem instance the methods take; Source 0 is
    /// the host's pool (the one the guest reads as External).
    /// </summary>
    protected static string FormatKvpItem(KvpExchangeDataItem item)
    {
        static XElement Property(string name, string type, string value) =>
            new("PROPERTY", new XAttribute("NAME", name), new XAttribute("TYPE", type), new XElement("VALUE", value));

        return new XElement("INSTANCE", new XAttribute("CLASSNAME", "Msvm_KvpExchangeDataItem"),
                Property("Data", "string", item.Data ?? string.Empty),
                Property("Name", "string", item.Name),
                Property("Source", "uint16", "0"))
            .ToString(SaveOptions.DisableFormatting);
    }
}
