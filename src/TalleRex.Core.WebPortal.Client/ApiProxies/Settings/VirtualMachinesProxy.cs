/*
 * Sends each virtual machine settings action from the client to the server and returns the typed
 * reply. Every method builds its route from the prefix Settings/VirtualMachines/ plus the nameof
 * of the matching interface member. It then calls the inherited Post, Post<T> or PostNullable<T>
 * with that route and a body, and the longer overloads also pass an optional cancellation token
 * and timeout. A single argument goes as the body itself, several arguments are wrapped in an
 * anonymous object named after the parameters, and actions with no input send an empty anonymous
 * object. Nothing is cached or kept between calls here, so no method relies on another having run
 * first.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// Client-side implementation of IVirtualMachinesController. Every member posts to
/// "Settings/VirtualMachines/" followed by the interface member name, so a page can depend on the
/// interface and this proxy stands in for the server controller. Each action exists twice: one
/// overload takes only the action's own arguments, and the other also takes an optional
/// cancellation token and timeout. Both must send the same route and body.
/// </summary>
public class VirtualMachinesProxy : ProxyBase<IVirtualMachinesController>, IVirtualMachinesController
{
    /// <summary>
    /// Both dependencies are handed to ProxyBase unchanged. This class keeps no state of its own.
    /// </summary>
    public VirtualMachinesProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// When a caller passes only the filter, C# picks this overload over the one below, because it
    /// needs no default values filled in. The other overload is chosen only when a token or timeout
    /// is given, so any change to the route or body here must be mirrored there.
    /// </summary>
    public async Task<TablePagedDataUi<VirtualMachineMetaItemUi>> GetVirtualMachines(VirtualMachinesTablePagedFilter filter)
    {
        // nameof is resolved at compile time to the bare member name, so the route is
        // "Settings/VirtualMachines/GetVirtualMachines". Renaming the interface member renames the
        // route, and the server action has to follow.
        return await Post<TablePagedDataUi<VirtualMachineMetaItemUi>>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachines)}", filter);
    }

    /// <summary>
    /// cancellationToken and timeout are passed to the base as given. Null for either means the
    /// caller supplied none.
    /// </summary>
    public async Task<TablePagedDataUi<VirtualMachineMetaItemUi>> GetVirtualMachines(VirtualMachinesTablePagedFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The route and body match the short overload, with cancellationToken and timeout
        // following the body. A call such as GetVirtualMachines(filter, timeout:
        // TimeSpan.FromSeconds(30)) resolves here, and cancellationToken stays null.
        return await Post<TablePagedDataUi<VirtualMachineMetaItemUi>>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachines)}", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// packageId is nullable and is posted as is, so a null id is sent as the whole request body
    /// rather than being replaced by a default.
    /// </summary>
    public async Task<VirtualMachinesGridOptions> GetVirtualMachinesGridOptions(int? packageId)
    {
        // This goes through the plain Post<VirtualMachinesGridOptions>, not PostNullable. Whatever
        // the reply holds is handled the way Post handles it, with nothing added in this method.
        return await Post<VirtualMachinesGridOptions>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachinesGridOptions)}", packageId);
    }

    /// <summary>
    /// This overload is picked whenever the caller passes a token or timeout argument, even an
    /// explicit null. The packageId body matches the short overload.
    /// </summary>
    public async Task<VirtualMachinesGridOptions> GetVirtualMachinesGridOptions(int? packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The extra values are forwarded in the order token, then timeout, after the body. Every
        // long overload in this class uses that same order.
        return await Post<VirtualMachinesGridOptions>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachinesGridOptions)}", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// Actions with no result use the non-generic Post, so the caller gets only completion or an
    /// exception, never a value.
    /// </summary>
    public async Task DetachPackageItem(int itemId)
    {
        // The route is Settings/VirtualMachines/DetachPackageItem and the body is the bare itemId,
        // so itemId 42 is sent as 42 and not as an object with an itemId field.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DetachPackageItem)}", itemId);
    }

    /// <summary>
    /// The token and timeout have defaults, so a caller writing DetachPackageItem(42) still gets
    /// the short overload, not this one.
    /// </summary>
    public async Task DetachPackageItem(int itemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The call is awaited inside an async method, so any exception thrown by Post surfaces
        // when the caller awaits the Task returned here.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DetachPackageItem)}", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The status comes back as text and is returned without any parsing here.
    /// </summary>
    public async Task<string> GetReplicationStatus(int itemId)
    {
        // This uses Post<string>, whereas GetServiceSettingServerName, which also turns an int
        // into a string, uses PostNullable<string>. Each call should stay on its own helper when
        // edited.
        return await Post<string> ($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetReplicationStatus)}", itemId);
    }

    /// <summary>
    /// The itemId body and the route are the same as above, with the caller's token and timeout
    /// forwarded.
    /// </summary>
    public async Task<string> GetReplicationStatus(int itemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // Both overloads must stay on Post<string>, so the reply is read the same way whichever
        // overload the caller reached.
        return await Post<string> ($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetReplicationStatus)}", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The action takes no input. An empty anonymous object is posted so the call goes through the
    /// same Post path as the rest. It has no properties, so the body carries no fields.
    /// </summary>
    public async Task<bool> AnyVmTemplate()
    {
        // new { } creates an anonymous object with no members on each call. It is passed as the
        // body, so the base receives an object here, not null.
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.AnyVmTemplate)}", new { });
    }

    /// <summary>
    /// A call written as AnyVmTemplate() matches both overloads, and C# picks the parameterless one
    /// because it needs no default arguments. This overload runs only when a token or timeout is
    /// passed.
    /// </summary>
    public async Task<bool> AnyVmTemplate(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The bool from Post<bool> is returned as received, and no default value is substituted
        // here.
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.AnyVmTemplate)}", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// With more than one argument, the values are wrapped in an anonymous object whose property
    /// names come from the parameter names, here itemId and state. Renaming a parameter changes the
    /// field name in the body even though the route stays the same. The same rule holds for every
    /// multi-argument call below.
    /// </summary>
    public async Task ChangeVirtualMachineState(int itemId, VirtualMachineRequestedStateUi state)
    {
        // For itemId 7 the body has two members: itemId set to 7 and state set to the requested
        // value.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ChangeVirtualMachineState)}", new { itemId, state });
    }

    /// <summary>
    /// The body keeps the same two members, and only the optional token and timeout differ.
    /// </summary>
    public async Task ChangeVirtualMachineState(int itemId, VirtualMachineRequestedStateUi state, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // Changing the anonymous object here without changing the short overload would send
        // different bodies to the same route, depending on which overload the caller reached.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ChangeVirtualMachineState)}", new { itemId, state }, cancellationToken, timeout);
    }

    /// <summary>
    /// A single int, so the body is the id alone, just as in DetachPackageItem.
    /// </summary>
    public async Task CreateSnapshot(int itemId)
    {
        // No value comes back, and the returned Task completes once Post finishes.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.CreateSnapshot)}", itemId);
    }

    /// <summary>
    /// The long form of CreateSnapshot, forwarding the caller's token and timeout.
    /// </summary>
    public async Task CreateSnapshot(int itemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The route is Settings/VirtualMachines/CreateSnapshot and the body is the bare itemId,
        // the same as the short overload.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.CreateSnapshot)}", itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The int returned for the import is passed through without being checked.
    /// </summary>
    public async Task<int> ImportVirtualMachine(int packageId, VirtualMachineImportModel model)
    {
        // The body has the members packageId and model, and the import model sits nested under
        // model rather than being flattened next to packageId.
        return await Post<int>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ImportVirtualMachine)}", new { packageId, model});
    }

    /// <summary>
    /// This is reached only with a token or timeout argument, and the body shape is the same as
    /// above.
    /// </summary>
    public async Task<int> ImportVirtualMachine(int packageId, VirtualMachineImportModel model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The member names packageId and model name the body fields, so they must be identical in
        // both overloads.
        return await Post<int>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ImportVirtualMachine)}", new { packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// There is no input, so an empty anonymous object is posted, as in AnyVmTemplate.
    /// </summary>
    public async Task<VirtualPrivateServer[]> GetVirtualPrivateServers()
    {
        // The array comes back as Post<VirtualPrivateServer[]> deserializes it. This proxy neither
        // filters nor sorts it.
        return await Post<VirtualPrivateServer[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualPrivateServers)}", new { });
    }

    /// <summary>
    /// As with AnyVmTemplate, a call with no arguments binds to the parameterless overload, not to
    /// this one.
    /// </summary>
    public async Task<VirtualPrivateServer[]> GetVirtualPrivateServers(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The same empty body is sent, plus the caller's token and timeout.
        return await Post<VirtualPrivateServer[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualPrivateServers)}", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Both ints are wrapped as named members, serviceId first and then packageId.
    /// </summary>
    public async Task<VirtualMachineUi[]> GetVirtualMachinesByServiceId(int serviceId, int packageId)
    {
        // For serviceId 3 and packageId 9 the body holds serviceId 3 and packageId 9. The field
        // names come from the parameters here, not from anything at the call site.
        return await Post<VirtualMachineUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachinesByServiceId)}", new { serviceId, packageId });
    }

    /// <summary>
    /// The long form, with the same route and two-member body as the short overload.
    /// </summary>
    public async Task<VirtualMachineUi[]> GetVirtualMachinesByServiceId(int serviceId, int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The token and timeout are forwarded after the serviceId and packageId body.
        return await Post<VirtualMachineUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachinesByServiceId)}", new { serviceId, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// id is a string here while serviceId is an int. Both go into the body under these exact
    /// names.
    /// </summary>
    public async Task<VirtualMachineUi> GetVirtualMachineExtendedInfo(int serviceId, string id)
    {
        // This uses Post<VirtualMachineUi>, while CreateVirtualMachine and GetVirtualMachineItem
        // return the same type through PostNullable.
        return await Post<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineExtendedInfo)}", new { serviceId, id });
    }

    /// <summary>
    /// This is reached with a token or timeout, and the body still carries serviceId and id.
    /// </summary>
    public async Task<VirtualMachineUi> GetVirtualMachineExtendedInfo(int serviceId, string id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // This stays on Post<VirtualMachineUi> like the short overload, so both paths read the
        // reply the same way.
        return await Post<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineExtendedInfo)}", new { serviceId, id }, cancellationToken, timeout);
    }


    public async Task<NetworkPoliciesModel> GetNetworkPolicies(int packageId)
    {
        // The body is the bare packageId, and the network policy model is returned as
        // Post<NetworkPoliciesModel> gives it.
        return await Post<NetworkPoliciesModel>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetNetworkPolicies)}", packageId);
    }

    /// <summary>
    /// The long form of GetNetworkPolicies, with the same packageId body.
    /// </summary>
    public async Task<NetworkPoliciesModel> GetNetworkPolicies(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<NetworkPoliciesModel>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetNetworkPolicies)}", packageId, cancellationToken, timeout);
    }

    public async Task<IPAddressInfoUi[]> GetUnAllottedIPAddresses(int packageId, IPAddressPoolUi pool)
    {
        // The pool object is sent under pool beside packageId, so both travel in one body. For
        // packageId 2 the body has packageId 2 and the nested pool.
        return await Post<IPAddressInfoUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetUnAllottedIPAddresses)}", new { packageId, pool });
    }

    /// <summary>
    /// This overload keeps the same two-member body and adds the caller's token and timeout.
    /// </summary>
    public async Task<IPAddressInfoUi[]> GetUnAllottedIPAddresses(int packageId, IPAddressPoolUi pool, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<IPAddressInfoUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetUnAllottedIPAddresses)}", new { packageId, pool }, cancellationToken, timeout);
    }

    /// <summary>
    /// This goes through PostNullable rather than Post, as do GetVirtualMachineItem,
    /// GetServiceSettingServerName, GetReplication and GetReplicationInfo. Both overloads of each
    /// of these must keep the same helper, or the response would be handled differently depending
    /// on which overload the caller hit.
    /// </summary>
    public async Task<VirtualMachineUi> CreateVirtualMachine(CreateVirtualMachineModel model)
    {
        // The model is the whole body, unwrapped, as in the other single-argument calls. The
        // created machine comes back through PostNullable<VirtualMachineUi>.
        return await PostNullable<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.CreateVirtualMachine)}", model);
    }

    /// <summary>
    /// The caller's timeout is the only per-call limit this class passes along. When it is null,
    /// this method sets none.
    /// </summary>
    public async Task<VirtualMachineUi> CreateVirtualMachine(CreateVirtualMachineModel model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        // The route and model body are the same as the short overload, still going through
        // PostNullable.
        return await PostNullable<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.CreateVirtualMachine)}", model, cancellationToken, timeout);
    }

    public async Task<string[]> GetServers(int packageId)
    {
        // The server names are returned as a string array from Post<string[]>, and packageId is
        // the bare body.
        return await Post<string[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetServers)}", packageId);
    }

    /// <summary>
    /// The long form of GetServers, with the same packageId body.
    /// </summary>
    public async Task<string[]> GetServers(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetServers)}", packageId, cancellationToken, timeout);
    }

    public async Task<IntKeyValueUi[]> GetVmTemplatesDataSource(int packageId)
    {
        // IntKeyValueUi pairs are returned as the server sends them, and packageId is the bare
        // body.
        return await Post<IntKeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplatesDataSource)}", packageId);
    }

    /// <summary>
    /// The long form, forwarding the token and timeout after packageId.
    /// </summary>
    public async Task<IntKeyValueUi[]> GetVmTemplatesDataSource(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<IntKeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplatesDataSource)}", packageId, cancellationToken, timeout);
    }

    public async Task<VirtualMachineTemplateUi> GetVmTemplateById(int templateId)
    {
        // templateId is the body. GetVmTemplateEditById takes the same id but uses a different
        // route and return type.
        return await Post<VirtualMachineTemplateUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplateById)}", templateId);
    }

    /// <summary>
    /// The long form of GetVmTemplateById, with the same templateId body.
    /// </summary>
    public async Task<VirtualMachineTemplateUi> GetVmTemplateById(int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachineTemplateUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplateById)}", templateId, cancellationToken, timeout);
    }

    public async Task<VirtualMachineTemplateEditUi> GetVmTemplateEditById(int templateId)
    {
        // This returns the edit shape, which SetVmTemplate accepts back as its whole body.
        return await Post<VirtualMachineTemplateEditUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplateEditById)}", templateId);
    }

    /// <summary>
    /// The long form, with the same templateId body and the same return type.
    /// </summary>
    public async Task<VirtualMachineTemplateEditUi> GetVmTemplateEditById(int templateId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachineTemplateEditUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplateEditById)}", templateId, cancellationToken, timeout);
    }

    public async Task<bool> GetAzureKeyVaultEnabled(int userId)
    {
        // The body is the bare userId value. A single value carries no field name, so renaming
        // userId would change nothing on the wire.
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetAzureKeyVaultEnabled)}", userId);
    }

    /// <summary>
    /// The long form of GetAzureKeyVaultEnabled.
    /// </summary>
    public async Task<bool> GetAzureKeyVaultEnabled(int userId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetAzureKeyVaultEnabled)}", userId, cancellationToken, timeout);
    }

    public async Task<bool> IsScVmmEnabled(int packageId)
    {
        // The bool for the package is returned as Post<bool> gives it.
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.IsScVmmEnabled)}", packageId);
    }

    /// <summary>
    /// The long form, with the same packageId body.
    /// </summary>
    public async Task<bool> IsScVmmEnabled(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.IsScVmmEnabled)}", packageId, cancellationToken, timeout);
    }

    public async Task<string[]> GetAvailabilitySets(int packageId)
    {
        // The names come back as a string array from Post<string[]>, and packageId is the body.
        return await Post<string[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetAvailabilitySets)}", packageId);
    }

    /// <summary>
    /// The long form of GetAvailabilitySets.
    /// </summary>
    public async Task<string[]> GetAvailabilitySets(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetAvailabilitySets)}", packageId, cancellationToken, timeout);
    }

    public async Task<NetworkAdapterDetailsUi> GetPrivateNetworkDetails(int packageId)
    {
        // This takes a packageId, whereas GetPrivateNetworkAdapterDetails returns the same
        // NetworkAdapterDetailsUi type from a machine id. The two routes differ.
        return await Post<NetworkAdapterDetailsUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetPrivateNetworkDetails)}", packageId);
    }

    /// <summary>
    /// The long form, with the same packageId body.
    /// </summary>
    public async Task<NetworkAdapterDetailsUi> GetPrivateNetworkDetails(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<NetworkAdapterDetailsUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetPrivateNetworkDetails)}", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// id is the only argument, so the body is the value itself, not an object wrapping it. The
    /// same holds for every single-argument call in this class.
    /// </summary>
    public async Task<VirtualMachineUi> GetVirtualMachineItem(int id)
    {
        // This uses PostNullable<VirtualMachineUi>, unlike GetVirtualMachineGeneralDetails, which
        // takes the same int id and returns the same type through Post.
        return await PostNullable<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineItem)}", id);
    }

    /// <summary>
    /// The long form, which must keep PostNullable like the short one.
    /// </summary>
    public async Task<VirtualMachineUi> GetVirtualMachineItem(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineItem)}", id, cancellationToken, timeout);
    }

    public async Task<bool> IsVirtualMachineManagementAllowed(int packageId)
    {
        // The bool is returned as Post<bool> gives it, and packageId is the bare body.
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.IsVirtualMachineManagementAllowed)}", packageId);
    }

    /// <summary>
    /// The long form of IsVirtualMachineManagementAllowed.
    /// </summary>
    public async Task<bool> IsVirtualMachineManagementAllowed(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<bool>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.IsVirtualMachineManagementAllowed)}", packageId, cancellationToken, timeout);
    }

    public async Task<VirtualMachineUi> GetVirtualMachineGeneralDetails(int id)
    {
        // This uses the plain Post helper, so it must not be merged with GetVirtualMachineItem
        // even though the signatures look alike.
        return await Post<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineGeneralDetails)}", id);
    }

    /// <summary>
    /// The long form, still on Post&lt;VirtualMachineUi&gt;.
    /// </summary>
    public async Task<VirtualMachineUi> GetVirtualMachineGeneralDetails(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachineUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineGeneralDetails)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// The image comes back as a byte array. Its format is not checked here.
    /// </summary>
    public async Task<byte[]> GetVirtualMachineThumbnail(int id)
    {
        // The thumbnail also goes through PostNullable, so its two overloads must keep that helper
        // together.
        return await PostNullable<byte[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineThumbnail)}", id);
    }

    /// <summary>
    /// The long form, still on PostNullable&lt;byte[]&gt;.
    /// </summary>
    public async Task<byte[]> GetVirtualMachineThumbnail(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<byte[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineThumbnail)}", id, cancellationToken, timeout);
    }

    public async Task<VirtualMachinePoliciesModel> GetVirtualMachinePolicies(int packageId)
    {
        // The policy model is returned from Post, and packageId is the bare body.
        return await Post<VirtualMachinePoliciesModel>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachinePolicies)}", packageId);
    }

    /// <summary>
    /// The long form of GetVirtualMachinePolicies.
    /// </summary>
    public async Task<VirtualMachinePoliciesModel> GetVirtualMachinePolicies(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachinePoliciesModel>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachinePolicies)}", packageId, cancellationToken, timeout);
    }

    public async Task UpdateVirtualMachineHostName(int id, UpdateHostNameModel model)
    {
        // The body is id plus the host name model nested under model. Renaming the model parameter
        // would rename that field.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.UpdateVirtualMachineHostName)}", new { id, model });
    }

    /// <summary>
    /// The long form, with the same id and model body.
    /// </summary>
    public async Task UpdateVirtualMachineHostName(int id, UpdateHostNameModel model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.UpdateVirtualMachineHostName)}", new { id, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// id, virtualMachineId and counter go into the body as three separate fields. The proxy does
    /// not check that id and virtualMachineId refer to the same machine.
    /// </summary>
    public async Task<PerformanceMetricUi[]> GetPerformanceMetrics(int id, string virtualMachineId, PerformanceMetricCounterUi counter)
    {
        // For id 12, virtualMachineId "vm-a" and a chosen counter, the body has three members
        // holding exactly those values.
        return await Post<PerformanceMetricUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetPerformanceMetrics)}", new { id, virtualMachineId, counter });
    }

    /// <summary>
    /// The long form, keeping the three-member body.
    /// </summary>
    public async Task<PerformanceMetricUi[]> GetPerformanceMetrics(int id, string virtualMachineId, PerformanceMetricCounterUi counter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<PerformanceMetricUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetPerformanceMetrics)}", new { id, virtualMachineId, counter }, cancellationToken, timeout);
    }

    public async Task<VirtualMachineTemplateUi> GetVirtualMachineConfigurationDetails(int id)
    {
        // This returns VirtualMachineTemplateUi, the type UpdateVirtualMachineConfiguration takes
        // back.
        return await Post<VirtualMachineTemplateUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineConfigurationDetails)}", id);
    }

    /// <summary>
    /// The long form of GetVirtualMachineConfigurationDetails.
    /// </summary>
    public async Task<VirtualMachineTemplateUi> GetVirtualMachineConfigurationDetails(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachineTemplateUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineConfigurationDetails)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// The password model travels in the POST body alongside id, packageId and vmName, never in the
    /// route, so it does not appear in the request URL.
    /// </summary>
    public async Task ChangeAdministratorPassword(int id, int packageId, string vmName, VirtualMachineChangePasswordModel model)
    {
        // The body has four members: id, packageId, vmName and model, with the password model
        // nested under model.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ChangeAdministratorPassword)}", new { id, packageId, vmName, model });
    }

    /// <summary>
    /// The long form, with the same four-member body.
    /// </summary>
    public async Task ChangeAdministratorPassword(int id, int packageId, string vmName, VirtualMachineChangePasswordModel model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ChangeAdministratorPassword)}", new { id, packageId, vmName, model }, cancellationToken, timeout);
    }

    public async Task EjectDvdDisk(int id)
    {
        // The body is the bare id. It pairs with InsertDvdDisk, which also needs an isoPath.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.EjectDvdDisk)}", id);
    }

    public async Task EjectDvdDisk(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.EjectDvdDisk)}", id, cancellationToken, timeout);
    }

    public async Task<LibraryItemUi> GetInsertedDvdDisk(int id)
    {
        // This returns a single LibraryItemUi from Post, the same type GetLibraryDisks returns an
        // array of.
        return await Post<LibraryItemUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetInsertedDvdDisk)}", id);
    }

    /// <summary>
    /// The long form of GetInsertedDvdDisk.
    /// </summary>
    public async Task<LibraryItemUi> GetInsertedDvdDisk(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<LibraryItemUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetInsertedDvdDisk)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// This action returns a List rather than an array, matching the interface. Changing the type
    /// here alone would break the interface implementation.
    /// </summary>
    public async Task<List<VirtualMachineSnapshotUi>> GetVirtualMachineSnapshots(int id)
    {
        // Post<List<VirtualMachineSnapshotUi>> deserializes into a List, so the collection type is
        // the only caller-visible difference from the array-returning calls.
        return await Post<List<VirtualMachineSnapshotUi>>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineSnapshots)}", id);
    }

    /// <summary>
    /// The long form, which must return the same List type.
    /// </summary>
    public async Task<List<VirtualMachineSnapshotUi>> GetVirtualMachineSnapshots(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<List<VirtualMachineSnapshotUi>>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineSnapshots)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// snapshotId is a string identifier, sent next to the machine's int id.
    /// </summary>
    public async Task ApplySnapshot(int id, string snapshotId)
    {
        // The body has id and snapshotId. ApplySnapshot, DeleteSnapshot and DeleteSnapshotSubtree
        // all send this same pair.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ApplySnapshot)}", new { id, snapshotId });
    }

    /// <summary>
    /// The long form of ApplySnapshot, with the same id and snapshotId body.
    /// </summary>
    public async Task ApplySnapshot(int id, string snapshotId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ApplySnapshot)}", new { id, snapshotId }, cancellationToken, timeout);
    }

    public async Task RenameSnapshot(int id, string snapshotId, string newName)
    {
        // The body has three members: id, snapshotId and newName. newName is sent as given, with
        // no trimming or empty check here.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.RenameSnapshot)}", new { id, snapshotId, newName });
    }

    /// <summary>
    /// The long form, keeping the three-member body.
    /// </summary>
    public async Task RenameSnapshot(int id, string snapshotId, string newName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.RenameSnapshot)}", new { id, snapshotId, newName }, cancellationToken, timeout);
    }

    public async Task DeleteSnapshot(int id, string snapshotId)
    {
        // The body matches ApplySnapshot, so swapping the two routes would run a different action
        // on the same snapshot.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteSnapshot)}", new { id, snapshotId });
    }

    /// <summary>
    /// The long form of DeleteSnapshot.
    /// </summary>
    public async Task DeleteSnapshot(int id, string snapshotId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteSnapshot)}", new { id, snapshotId }, cancellationToken, timeout);
    }

    /// <summary>
    /// This differs from DeleteSnapshot only in the action name. The body has the same id and
    /// snapshotId fields, so the route alone decides which of the two actions runs.
    /// </summary>
    public async Task DeleteSnapshotSubtree(int id, string snapshotId)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteSnapshotSubtree)}", new { id, snapshotId });
    }

    /// <summary>
    /// The long form of DeleteSnapshotSubtree, with the same id and snapshotId body.
    /// </summary>
    public async Task DeleteSnapshotSubtree(int id, string snapshotId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteSnapshotSubtree)}", new { id, snapshotId }, cancellationToken, timeout);
    }

    public async Task<VirtualMachineNetworkAdapterUi[]> GetVirtualMachineNetworkingDetails(int id)
    {
        // The adapter array is returned as Post gives it, and the id is the bare body.
        return await Post<VirtualMachineNetworkAdapterUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineNetworkingDetails)}", id);
    }

    /// <summary>
    /// The long form of GetVirtualMachineNetworkingDetails.
    /// </summary>
    public async Task<VirtualMachineNetworkAdapterUi[]> GetVirtualMachineNetworkingDetails(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachineNetworkAdapterUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVirtualMachineNetworkingDetails)}", id, cancellationToken, timeout);
    }

    public async Task<NetworkAdapterIPAddressUi[]> GetExternalNetworkAdapterIpAddresses(int id)
    {
        // The address array is returned from Post, and the machine id is the bare body.
        return await Post<NetworkAdapterIPAddressUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetExternalNetworkAdapterIpAddresses)}", id);
    }

    /// <summary>
    /// The long form of GetExternalNetworkAdapterIpAddresses.
    /// </summary>
    public async Task<NetworkAdapterIPAddressUi[]> GetExternalNetworkAdapterIpAddresses(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<NetworkAdapterIPAddressUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetExternalNetworkAdapterIpAddresses)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// ipAddressesIds is posted as an array. An empty array is sent as is, and the proxy does not
    /// skip the call for it.
    /// </summary>
    public async Task DeleteVirtualMachineExternalIPAddresses(int id, int[] ipAddressesIds)
    {
        // For id 4 and ipAddressesIds {10, 11}, the body has id 4 and ipAddressesIds holding 10
        // and 11.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVirtualMachineExternalIPAddresses)}", new { id, ipAddressesIds });
    }

    /// <summary>
    /// The long form, with the same id and ipAddressesIds body.
    /// </summary>
    public async Task DeleteVirtualMachineExternalIPAddresses(int id, int[] ipAddressesIds, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVirtualMachineExternalIPAddresses)}", new { id, ipAddressesIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// selectedItem is sent as an int under that exact name.
    /// </summary>
    public async Task SetVirtualMachinePrimaryExternalIPAddress(int id, int selectedItem)
    {
        // The body has id and selectedItem. SetVirtualMachinePrimaryPrivateIPAddress sends the
        // same pair shape under its own route.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVirtualMachinePrimaryExternalIPAddress)}", new { id, selectedItem });
    }

    /// <summary>
    /// The long form of SetVirtualMachinePrimaryExternalIPAddress.
    /// </summary>
    public async Task SetVirtualMachinePrimaryExternalIPAddress(int id, int selectedItem, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVirtualMachinePrimaryExternalIPAddress)}", new { id, selectedItem }, cancellationToken, timeout);
    }

    public async Task UpdateMacAddress(int id, string adapterName, string macAddress)
    {
        // The body has three named members: id, adapterName and macAddress. The MAC text is sent
        // without any format check here.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.UpdateMacAddress)}", new { id, adapterName, macAddress });
    }

    /// <summary>
    /// The long form of UpdateMacAddress.
    /// </summary>
    public async Task UpdateMacAddress(int id, string adapterName, string macAddress, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.UpdateMacAddress)}", new { id, adapterName, macAddress }, cancellationToken, timeout);
    }

    /// <summary>
    /// isRandom, addressesCount and addressesIds are always all sent, whatever isRandom holds. The
    /// proxy does not choose between the count and the ids.
    /// </summary>
    public async Task AddVirtualMachineExternalIPAddresses(int id, bool isRandom, int addressesCount, int[] addressesIds)
    {
        // With isRandom true, addressesCount 2 and an empty addressesIds, all four members still
        // go into the body.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.AddVirtualMachineExternalIPAddresses)}", new { id, isRandom, addressesCount, addressesIds });
    }

    /// <summary>
    /// The long form, with the same four-member body.
    /// </summary>
    public async Task AddVirtualMachineExternalIPAddresses(int id, bool isRandom, int addressesCount, int[] addressesIds, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.AddVirtualMachineExternalIPAddresses)}", new { id, isRandom, addressesCount, addressesIds }, cancellationToken, timeout);
    }

    public async Task<NetworkAdapterDetailsUi> GetPrivateNetworkAdapterDetails(int id)
    {
        // The body is the bare machine id, and the adapter details are returned from Post.
        return await Post<NetworkAdapterDetailsUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetPrivateNetworkAdapterDetails)}", id);
    }

    /// <summary>
    /// The long form of GetPrivateNetworkAdapterDetails.
    /// </summary>
    public async Task<NetworkAdapterDetailsUi> GetPrivateNetworkAdapterDetails(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<NetworkAdapterDetailsUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetPrivateNetworkAdapterDetails)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the external call above, private addresses are sent as strings under the name
    /// addresses rather than as ids under addressesIds.
    /// </summary>
    public async Task AddVirtualMachinePrivateIPAddresses(int id, bool isRandom, int addressesCount, string[] addresses)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.AddVirtualMachinePrivateIPAddresses)}", new { id, isRandom, addressesCount, addresses });
    }

    /// <summary>
    /// The long form, keeping the addresses member name.
    /// </summary>
    public async Task AddVirtualMachinePrivateIPAddresses(int id, bool isRandom, int addressesCount, string[] addresses, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.AddVirtualMachinePrivateIPAddresses)}", new { id, isRandom, addressesCount, addresses }, cancellationToken, timeout);
    }

    public async Task SetVirtualMachinePrimaryPrivateIPAddress(int id, int selectedItem)
    {
        // The same id and selectedItem shape as the external variant, only the route differs.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVirtualMachinePrimaryPrivateIPAddress)}", new { id, selectedItem });
    }

    /// <summary>
    /// The long form of SetVirtualMachinePrimaryPrivateIPAddress.
    /// </summary>
    public async Task SetVirtualMachinePrimaryPrivateIPAddress(int id, int selectedItem, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVirtualMachinePrimaryPrivateIPAddress)}", new { id, selectedItem }, cancellationToken, timeout);
    }

    public async Task DeleteVirtualMachinePrivateIPAddresses(int id, int[] ipAddressesIds)
    {
        // This mirrors the external delete: the private ids also go under ipAddressesIds, so the
        // two deletes differ only by route.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVirtualMachinePrivateIPAddresses)}", new { id, ipAddressesIds });
    }

    /// <summary>
    /// The long form of DeleteVirtualMachinePrivateIPAddresses.
    /// </summary>
    public async Task DeleteVirtualMachinePrivateIPAddresses(int id, int[] ipAddressesIds, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVirtualMachinePrivateIPAddresses)}", new { id, ipAddressesIds }, cancellationToken, timeout);
    }

    public async Task<LibraryItemUi[]> GetLibraryDisks(int id)
    {
        // The disk list is returned as an array from Post, and the id is the bare body.
        return await Post<LibraryItemUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetLibraryDisks)}", id);
    }

    /// <summary>
    /// The long form of GetLibraryDisks.
    /// </summary>
    public async Task<LibraryItemUi[]> GetLibraryDisks(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<LibraryItemUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetLibraryDisks)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// isoPath is sent unaltered, and the proxy does not check it against the list from
    /// GetLibraryDisks.
    /// </summary>
    public async Task InsertDvdDisk(int id, string isoPath)
    {
        // The body has id and isoPath as two members.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.InsertDvdDisk)}", new { id, isoPath });
    }

    /// <summary>
    /// The long form of InsertDvdDisk, with the same body.
    /// </summary>
    public async Task InsertDvdDisk(int id, string isoPath, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.InsertDvdDisk)}", new { id, isoPath }, cancellationToken, timeout);
    }

    public async Task<string> GetServiceSettingServerName(int serviceId)
    {
        // This uses PostNullable<string>, unlike GetReplicationStatus and GetDefaultExportPath,
        // which return strings through Post<string>.
        return await PostNullable<string>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetServiceSettingServerName)}", serviceId);
    }

    /// <summary>
    /// The long form, which must stay on PostNullable&lt;string&gt;.
    /// </summary>
    public async Task<string> GetServiceSettingServerName(int serviceId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<string>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetServiceSettingServerName)}", serviceId, cancellationToken, timeout);
    }

    public async Task<VmReplicationUi> GetReplication(int id)
    {
        // This returns VmReplicationUi through PostNullable, and the id is the bare body.
        return await PostNullable<VmReplicationUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetReplication)}", id);
    }

    /// <summary>
    /// The long form of GetReplication, still on PostNullable.
    /// </summary>
    public async Task<VmReplicationUi> GetReplication(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<VmReplicationUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetReplication)}", id, cancellationToken, timeout);
    }

    public async Task<ReplicationDetailInfoUi> GetReplicationInfo(int id)
    {
        // The replication details come back through PostNullable, as in GetReplication.
        return await PostNullable<ReplicationDetailInfoUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetReplicationInfo)}", id);
    }

    /// <summary>
    /// The long form of GetReplicationInfo, still on PostNullable.
    /// </summary>
    public async Task<ReplicationDetailInfoUi> GetReplicationInfo(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await PostNullable<ReplicationDetailInfoUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetReplicationInfo)}", id, cancellationToken, timeout);
    }

    public async Task<CertificateInfoUi[]> GetCertificates(int serviceId, string computerName)
    {
        // serviceId and computerName go as two members, and computerName is sent unaltered.
        return await Post<CertificateInfoUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetCertificates)}", new { serviceId, computerName });
    }

    /// <summary>
    /// The long form of GetCertificates.
    /// </summary>
    public async Task<CertificateInfoUi[]> GetCertificates(int serviceId, string computerName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<CertificateInfoUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetCertificates)}", new { serviceId, computerName }, cancellationToken, timeout);
    }

    public async Task DisableVmReplication(int id)
    {
        // DisableVmReplication, ResumeReplication and PauseReplication all send only the bare id,
        // so the route is the only thing that tells them apart.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DisableVmReplication)}", id);
    }

    /// <summary>
    /// The long form of DisableVmReplication.
    /// </summary>
    public async Task DisableVmReplication(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DisableVmReplication)}", id, cancellationToken, timeout);
    }

    public async Task ResumeReplication(int id)
    {
        // The body is the bare id, so only the route separates this from the pause and disable
        // calls.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ResumeReplication)}", id);
    }

    /// <summary>
    /// The long form of ResumeReplication.
    /// </summary>
    public async Task ResumeReplication(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.ResumeReplication)}", id, cancellationToken, timeout);
    }

    public async Task PauseReplication(int id)
    {
        // The body is the same bare id as ResumeReplication, and only the route differs.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.PauseReplication)}", id);
    }

    /// <summary>
    /// The long form of PauseReplication.
    /// </summary>
    public async Task PauseReplication(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.PauseReplication)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// The replication settings are sent under the name vmReplica. GetReplication returns the same
    /// type, so a value read there can be edited and posted back here.
    /// </summary>
    public async Task SetVmReplication(int id, VmReplicationUi vmReplica)
    {
        // The body holds id and vmReplica, with the whole replication object nested under
        // vmReplica.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVmReplication)}", new { id, vmReplica });
    }

    /// <summary>
    /// The long form of SetVmReplication.
    /// </summary>
    public async Task SetVmReplication(int id, VmReplicationUi vmReplica, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVmReplication)}", new { id, vmReplica }, cancellationToken, timeout);
    }

    /// <summary>
    /// This takes the same type that GetVirtualMachineConfigurationDetails returns, so a read,
    /// modify and write cycle keeps one shape.
    /// </summary>
    public async Task UpdateVirtualMachineConfiguration(int id, VirtualMachineTemplateUi model)
    {
        // The body holds id and the configuration under model.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.UpdateVirtualMachineConfiguration)}", new { id, model });
    }

    /// <summary>
    /// The long form, with the same id and model body.
    /// </summary>
    public async Task UpdateVirtualMachineConfiguration(int id, VirtualMachineTemplateUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.UpdateVirtualMachineConfiguration)}", new { id, model }, cancellationToken, timeout);
    }

    public async Task<KeyValueUi[]> GetScVmmTemplates(int packageId)
    {
        // GetScVmmTemplates and GetOperatingSystemTemplates both return KeyValueUi[] from a bare
        // packageId, and only the route decides which list comes back.
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetScVmmTemplates)}", packageId);
    }

    /// <summary>
    /// The long form of GetScVmmTemplates.
    /// </summary>
    public async Task<KeyValueUi[]> GetScVmmTemplates(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetScVmmTemplates)}", packageId, cancellationToken, timeout);
    }

    public async Task<KeyValueUi[]> GetOperatingSystemTemplates(int packageId)
    {
        // This has the same body and return type as GetScVmmTemplates, so only the route tells
        // them apart.
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetOperatingSystemTemplates)}", packageId);
    }

    /// <summary>
    /// The long form of GetOperatingSystemTemplates.
    /// </summary>
    public async Task<KeyValueUi[]> GetOperatingSystemTemplates(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetOperatingSystemTemplates)}", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// The delete options travel in the body under model. The route alone does not carry them.
    /// </summary>
    public async Task DeleteVirtualMachine(int id, DeleteVirtualMachineModel model)
    {
        // For id 15 the body has id 15 and the delete options object under model.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVirtualMachine)}", new { id, model });
    }

    /// <summary>
    /// The long form of DeleteVirtualMachine.
    /// </summary>
    public async Task DeleteVirtualMachine(int id, DeleteVirtualMachineModel model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVirtualMachine)}", new { id, model }, cancellationToken, timeout);
    }

    public async Task<string> GetDefaultExportPath(int id)
    {
        // The string comes back through Post<string>, and the id is the bare body.
        return await Post<string>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetDefaultExportPath)}", id);
    }

    /// <summary>
    /// The long form of GetDefaultExportPath.
    /// </summary>
    public async Task<string> GetDefaultExportPath(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<string>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetDefaultExportPath)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// The body has the same shape as the delete call: id plus model.
    /// </summary>
    public async Task MovePackageItem(int id, MoveVirtualMachineModel model)
    {
        // For id 6 the body has id 6 and the move model under model.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.MovePackageItem)}", new {id, model});
    }

    /// <summary>
    /// The long form of MovePackageItem.
    /// </summary>
    public async Task MovePackageItem(int id, MoveVirtualMachineModel model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.MovePackageItem)}", new {id, model}, cancellationToken, timeout);
    }

    public async Task<VirtualMachineTemplateRow[]> GetVmTemplates()
    {
        // The body is empty, as in GetVirtualPrivateServers, and the template rows are returned
        // from Post.
        return await Post<VirtualMachineTemplateRow[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplates)}", new { });
    }

    /// <summary>
    /// A call with no arguments binds to the parameterless overload, so this one runs only with a
    /// token or timeout.
    /// </summary>
    public async Task<VirtualMachineTemplateRow[]> GetVmTemplates(CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<VirtualMachineTemplateRow[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetVmTemplates)}", new { }, cancellationToken, timeout);
    }

    public async Task DeleteVmTemplate(int id)
    {
        // The bare id is sent alone, so no field name travels with it.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVmTemplate)}", id);
    }

    /// <summary>
    /// The long form of DeleteVmTemplate.
    /// </summary>
    public async Task DeleteVmTemplate(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.DeleteVmTemplate)}", id, cancellationToken, timeout);
    }

    /// <summary>
    /// The three flags are posted as named fields taken from the parameter names, so a rename on
    /// the client changes what the body carries.
    /// </summary>
    public async Task<HostingAddonListItem[]> GetHostingAddons(int adminId, bool inheritableByReseller, bool importAll)
    {
        // For adminId 1, inheritableByReseller true and importAll false, the body has those three
        // members with those values.
        return await Post<HostingAddonListItem[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetHostingAddons)}", new { adminId, inheritableByReseller, importAll});
    }

    /// <summary>
    /// The long form, with the same three-member body.
    /// </summary>
    public async Task<HostingAddonListItem[]> GetHostingAddons(int adminId, bool inheritableByReseller, bool importAll, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<HostingAddonListItem[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetHostingAddons)}", new { adminId, inheritableByReseller, importAll}, cancellationToken, timeout);
    }

    /// <summary>
    /// The template is posted as the bare body, unlike the update calls that wrap their model
    /// together with an id.
    /// </summary>
    public async Task SetVmTemplate(VirtualMachineTemplateEditUi template)
    {
        // Reading a template with GetVmTemplateEditById and posting it here keeps one shape for
        // the whole round trip.
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVmTemplate)}", template);
    }

    /// <summary>
    /// The long form of SetVmTemplate.
    /// </summary>
    public async Task SetVmTemplate(VirtualMachineTemplateEditUi template, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.SetVmTemplate)}", template, cancellationToken, timeout);
    }

    public async Task<ServiceInfoUi> GetServiceInfo(int serviceId)
    {
        // serviceId is the bare body, and the service info is returned from Post.
        return await Post<ServiceInfoUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetServiceInfo)}", serviceId);
    }

    /// <summary>
    /// The long form of GetServiceInfo.
    /// </summary>
    public async Task<ServiceInfoUi> GetServiceInfo(int serviceId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<ServiceInfoUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetServiceInfo)}", serviceId, cancellationToken, timeout);
    }

    public async Task<ProviderInfoUi> GetProvider(int providerId)
    {
        // providerId is the bare body, and the reply is a ProviderInfoUi from Post.
        return await Post<ProviderInfoUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetProvider)}", providerId);
    }

    /// <summary>
    /// The long form of GetProvider.
    /// </summary>
    public async Task<ProviderInfoUi> GetProvider(int providerId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<ProviderInfoUi>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetProvider)}", providerId, cancellationToken, timeout);
    }

    public async Task<KeyValueUi[]> GetScVmmTemplatesByServiceId(int serviceId)
    {
        // This is the service-based twin of GetScVmmTemplates: the same return type, with
        // serviceId in place of packageId.
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetScVmmTemplatesByServiceId)}", serviceId);
    }

    /// <summary>
    /// The long form of GetScVmmTemplatesByServiceId.
    /// </summary>
    public async Task<KeyValueUi[]> GetScVmmTemplatesByServiceId(int serviceId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetScVmmTemplatesByServiceId)}", serviceId, cancellationToken, timeout);
    }

    public async Task<KeyValueUi[]> GetOperatingSystemTemplatesByServiceId(int serviceId)
    {
        // This is the service-based twin of GetOperatingSystemTemplates, with serviceId as the
        // bare body.
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetOperatingSystemTemplatesByServiceId)}", serviceId);
    }

    /// <summary>
    /// The long form of GetOperatingSystemTemplatesByServiceId.
    /// </summary>
    public async Task<KeyValueUi[]> GetOperatingSystemTemplatesByServiceId(int serviceId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        return await Post<KeyValueUi[]>($"Settings/VirtualMachines/{nameof(IVirtualMachinesController.GetOperatingSystemTemplatesByServiceId)}", serviceId, cancellationToken, timeout);
    }

}
