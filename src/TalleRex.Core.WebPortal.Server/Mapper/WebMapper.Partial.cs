/*
 * Converts virtual machine templates between the server-side VmTemplate and the portal's UI and
 * edit-UI shapes. Mapperly source-generated partial methods copy the members that match by name,
 * and hand-written code handles the rest. Reading a template runs a generated core mapping first.
 * Each keyed template parameter is then read through the source indexer, its Value or
 * AllowUserControl is converted with invariant culture, and the result is assigned to a flat UI
 * property, with each conversion passed as a lambda to Safe. Writing back constructs a VmTemplate
 * from the UI object, then lets a generated fill method copy matching members onto it.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.EnterpriseServer.Base.Virtualization;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Returns null for a null template. Otherwise it returns a UI object whose name-matched
    /// members come from the core mapping and whose parameter-derived properties are overwritten
    /// afterwards.
    /// </summary>
    public static VirtualMachineTemplateUi? ToVirtualMachineTemplateUi(VmTemplate? source)
    {
        if (source == null) return null;
        
        // The core mapping must run first because it creates the target instance; every following
        // line overwrites one property on it.
        var target = ToVirtualMachineTemplateUiCore(source);
        
        // The parameter value is converted to an int and cast to the enum. C# enum casts do not
        // check that the number is a defined member, so a stored "2" becomes (GenerationType)2 and
        // an unexpected 7 passes through as (GenerationType)7. The explicit type argument
        // instantiates Safe with the nullable enum instead of inferring the plain enum from the
        // lambda.
        target.Generation = Safe<GenerationType?>(() => (GenerationType)Convert.ToInt32(source[VmTemplateParameterKey.Generation].Value, CultureInfo.InvariantCulture));
        // Each conversion sits inside a lambda, so it runs when Safe invokes it rather than before
        // the call. Whatever the indexer lookup, the .Value access or the conversion throws is
        // therefore thrown inside Safe's call. With invariant culture, "4" becomes 4 and a null
        // Value becomes 0 through Convert.ToInt32, while "4.0" or "four" throws FormatException.
        target.CpuCores = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.CpuCores].Value, CultureInfo.InvariantCulture));
        target.RamSize = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.Memory].Value, CultureInfo.InvariantCulture));
        target.HddSize = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.XdSize].Value, CultureInfo.InvariantCulture));
        target.HddIoPsMinValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.MinIops].Value, CultureInfo.InvariantCulture));
        // The same parameter entry feeds two properties: Value gives the number and
        // AllowUserControl gives the flag. Convert.ToBoolean accepts "True" or "false" in any
        // letter case and turns null into false, but a string such as "1" throws FormatException.
        // A boxed bool or number converts directly, with nonzero meaning true.
        target.HddIoPsMinAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.MinIops].AllowUserControl, CultureInfo.InvariantCulture));
        target.HddIoPsMaxValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.MaxIops].Value, CultureInfo.InvariantCulture));
        target.HddIoPsMaxAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.MaxIops].AllowUserControl, CultureInfo.InvariantCulture));
        // Dynamic memory spans five parameters, each split into a value and an AllowUserControl
        // flag. The enabled value is read as a boolean, and the minimum, maximum, buffer and
        // priority values as integers.
        target.DynamicMemoryEnabledValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryEnabled].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryEnabledAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryEnabled].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryMinimumValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryMinimumMb].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryMinimumAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryMinimumMb].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryMaximumValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryMaximumMb].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryMaximumAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryMaximumMb].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryBufferValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryBuffer].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryBufferAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryBuffer].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryPriorityValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryPriority].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryPriorityAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryPriority].AllowUserControl, CultureInfo.InvariantCulture));
        // The snapshots value is read with Convert.ToInt32, not Convert.ToBoolean, so "0" or "3"
        // converts while a stored "true" throws FormatException inside Safe's call.
        target.SnapshotsValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.EnableSnapshots].Value, CultureInfo.InvariantCulture));
        target.SnapshotsAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.EnableSnapshots].AllowUserControl, CultureInfo.InvariantCulture));
        // The DVD, boot-from-CD, NumLock and secure-boot parameters are read as booleans for both
        // the value and the AllowUserControl flag.
        target.DvdInstalledValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DvdInstalled].Value, CultureInfo.InvariantCulture));
        target.DvdInstalledAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DvdInstalled].AllowUserControl, CultureInfo.InvariantCulture));
        target.BootFromCdValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdBootFromCD].Value, CultureInfo.InvariantCulture));
        target.BootFromCdAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdBootFromCD].AllowUserControl, CultureInfo.InvariantCulture));
        target.NumLockValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.EnableNumLock].Value, CultureInfo.InvariantCulture));
        target.NumLockAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.EnableNumLock].AllowUserControl, CultureInfo.InvariantCulture));
        target.DisableSecureBootValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdDisableSecureBoot].Value, CultureInfo.InvariantCulture));
        target.DisableSecureBootAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdDisableSecureBoot].AllowUserControl, CultureInfo.InvariantCulture));
        
        // Properties not assigned above keep whatever the core mapping gave them.
        return target;
    }

    /// <summary>
    /// Mapperly generates this existing-target mapping: it copies matching members from the UI
    /// object onto a VmTemplate the caller already created. The listed members are left untouched,
    /// so the identifiers, state and VDI set keep whatever value the target held before the call.
    /// </summary>
    [MapperIgnoreTarget(nameof(VmTemplate.Id))]
    [MapperIgnoreTarget(nameof(VmTemplate.TaskId))]
    [MapperIgnoreTarget(nameof(VmTemplate.LanId))]
    [MapperIgnoreTarget(nameof(VmTemplate.ResourcePoolId))]
    [MapperIgnoreTarget(nameof(VmTemplate.State))]
    [MapperIgnoreTarget(nameof(VmTemplate.VdiSet))]
    [MapperIgnoreTarget(nameof(VmTemplate.HostingAddonId))]
    [MapperIgnoreTarget(nameof(VmTemplate.ServiceId))]
    private static partial void FillVmTemplateCore(VirtualMachineTemplateUi source, VmTemplate target);

    /// <summary>
    /// Returns null for null input. ConstructVmTemplate builds the target from the same source
    /// before the fill runs, because the fill needs an existing instance. Since the fill skips Id,
    /// TaskId, LanId and the other ignored members, those keep the values ConstructVmTemplate gave
    /// them.
    /// </summary>
    public static VmTemplate? ToVmTemplate(VirtualMachineTemplateUi? source)
    {
        if (source == null) return null;
        
        var target = ConstructVmTemplate(source);
        FillVmTemplateCore(source, target);
        return target;
    }

    /// <summary>
    /// Mapperly generates this method. The ignored targets are the properties that
    /// ToVirtualMachineTemplateEditUi fills from keyed parameters afterwards, and the ignored
    /// sources are VmTemplate members not carried into the edit object. nameof yields only the
    /// member name, so referring to VirtualMachineTemplateUi names here works because the edit type
    /// uses the same property names, as the assignments below show.
    /// </summary>
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.Generation))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.CpuCores))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.RamSize))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.HddSize))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.HddIoPsMinValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.HddIoPsMinAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.HddIoPsMaxValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.HddIoPsMaxAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryEnabledValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryEnabledAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryMinimumValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryMinimumAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryMaximumValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryMaximumAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryBufferValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryBufferAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryPriorityValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DynamicMemoryPriorityAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.SnapshotsValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.SnapshotsAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DvdInstalledValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DvdInstalledAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.BootFromCdValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.BootFromCdAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.NumLockValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.NumLockAllowUserControl))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DisableSecureBootValue))]
    [MapperIgnoreTarget(nameof(VirtualMachineTemplateUi.DisableSecureBootAllowUserControl))]
    [MapperIgnoreSource(nameof(VmTemplate.TaskId))]
    [MapperIgnoreSource(nameof(VmTemplate.LanId))]
    [MapperIgnoreSource(nameof(VmTemplate.ResourcePoolId))]
    [MapperIgnoreSource(nameof(VmTemplate.State))]
    [MapperIgnoreSource(nameof(VmTemplate.VdiSet))]
    private static partial VirtualMachineTemplateEditUi? ToVirtualMachineTemplateEditUiCore(VmTemplate? source);
   
    /// <summary>
    /// Follows the same two-step shape as ToVirtualMachineTemplateUi, with the same parameter keys,
    /// conversions and property names. A parameter added or changed in one method is not reflected
    /// in the other unless it is edited there too.
    /// </summary>
    public static VirtualMachineTemplateEditUi? ToVirtualMachineTemplateEditUi(VmTemplate? source)
    {
        if (source == null) return null;
        
        // Since source is non-null here, the generated core mapping produces an instance, and the
        // lines below fill it despite the nullable return type.
        var target = ToVirtualMachineTemplateEditUiCore(source);
        
        // This is the same enum cast as in ToVirtualMachineTemplateUi: any integer is accepted as
        // a GenerationType without a defined-value check.
        target.Generation = Safe<GenerationType?>(() => (GenerationType)Convert.ToInt32(source[VmTemplateParameterKey.Generation].Value, CultureInfo.InvariantCulture));
        target.CpuCores = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.CpuCores].Value, CultureInfo.InvariantCulture));
        target.RamSize = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.Memory].Value, CultureInfo.InvariantCulture));
        target.HddSize = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.XdSize].Value, CultureInfo.InvariantCulture));
        target.HddIoPsMinValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.MinIops].Value, CultureInfo.InvariantCulture));
        target.HddIoPsMinAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.MinIops].AllowUserControl, CultureInfo.InvariantCulture));
        target.HddIoPsMaxValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.MaxIops].Value, CultureInfo.InvariantCulture));
        target.HddIoPsMaxAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.MaxIops].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryEnabledValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryEnabled].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryEnabledAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryEnabled].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryMinimumValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryMinimumMb].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryMinimumAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryMinimumMb].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryMaximumValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryMaximumMb].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryMaximumAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryMaximumMb].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryBufferValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryBuffer].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryBufferAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryBuffer].AllowUserControl, CultureInfo.InvariantCulture));
        target.DynamicMemoryPriorityValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.DynamicMemoryPriority].Value, CultureInfo.InvariantCulture));
        target.DynamicMemoryPriorityAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DynamicMemoryPriority].AllowUserControl, CultureInfo.InvariantCulture));
        // As in the UI mapping, the snapshots value goes through Convert.ToInt32 while its flag
        // goes through Convert.ToBoolean.
        target.SnapshotsValue = Safe(() => Convert.ToInt32(source[VmTemplateParameterKey.EnableSnapshots].Value, CultureInfo.InvariantCulture));
        target.SnapshotsAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.EnableSnapshots].AllowUserControl, CultureInfo.InvariantCulture));
        target.DvdInstalledValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DvdInstalled].Value, CultureInfo.InvariantCulture));
        target.DvdInstalledAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.DvdInstalled].AllowUserControl, CultureInfo.InvariantCulture));
        target.BootFromCdValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdBootFromCD].Value, CultureInfo.InvariantCulture));
        target.BootFromCdAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdBootFromCD].AllowUserControl, CultureInfo.InvariantCulture));
        target.NumLockValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.EnableNumLock].Value, CultureInfo.InvariantCulture));
        target.NumLockAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.EnableNumLock].AllowUserControl, CultureInfo.InvariantCulture));
        target.DisableSecureBootValue = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdDisableSecureBoot].Value, CultureInfo.InvariantCulture));
        target.DisableSecureBootAllowUserControl = Safe(() => Convert.ToBoolean(source[VmTemplateParameterKey.XdDisableSecureBoot].AllowUserControl, CultureInfo.InvariantCulture));
        
        // The returned object carries the generated members plus the 28 parameter-derived
        // properties assigned above, matching the 28 targets the core mapping ignores.
        return target;
    }

}
