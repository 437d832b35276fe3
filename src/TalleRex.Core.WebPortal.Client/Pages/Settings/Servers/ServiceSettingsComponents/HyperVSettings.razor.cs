/*
 * Renders and saves the Hyper-V host settings form for five provider keys, building the Blazor
 * render tree by hand. On initialization it reads network switches (except for SCVMM), restores
 * the NIC and replication choices from the model's strings into private fields, and loads replica,
 * certificate and port-profile lists through ServiceController as the provider and mode require.
 * The Build*Body methods read those lists and flags to decide which panels and fields appear,
 * while button handlers reload data and set the error flags shown in the server panel. On save,
 * GetSettingsDictionary copies the private choices back into the model as strings and applies or
 * removes replication on the server. Only then does it hand over to the base class. The Add*
 * helpers wrap each control in its own render region so callers can number inner children from
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    /// <summary>
    /// The five keys listed are the same strings tested by the Is*SettingsProvider properties
    /// below, and each key renders a different subset of panels and fields.
    /// </summary>
    [ServiceSettingsComponentAttribute(new[] {
        "HyperV",
        "HyperV2012R2",
        "HyperV2016",
        "HyperV2019",
        "HyperVSCVMM"
    })]
    public class HyperVSettings : BaseServiceSettingsComponent<HyperVSettingsUi>
    {
        // Selected replication mode; it lives here, not in the model, and is written to
        // Model.ReplicaMode only on save.
        private ReplicationMode _replicationMode;
        // Stays null when Model.ManagementNicConfig does not parse as a ManageNicConfig; on save a
        // null value becomes an empty string through Nullable ToString.
        private ManageNicConfig? _manageNicConfig;
        // Set by a failed network bind and cleared by a successful one; drives the UnableToConnect
        // block in the server panel.
        private bool _showUnableToConnectError;
        // True when the host was found not to be a replica server at load, or when the last
        // SetReplicaServer call returned false.
        private bool _showReplicaError;
        // Set when the SCVMM connection test throws; shows the PortProfilesError block.
        private bool _showPortProfilesError;
        // Dropdown sources filled by the Bind* methods; each stays null until its bind runs, which
        // happens only for the providers and modes that need it.
        private DropdownItem<string>[] _externalNetworks;
        private DropdownItem<string>[] _replicaServers;
        private DropdownItem<string>[] _managementNetworks;
        private DropdownItem<string>[] _replicaServerThumbprints;
        private DropdownItem<string>[] _portProfiles;
        // Shared by both error blocks, so it holds the message of whichever failure happened last.
        private string _exceptionMessage;
        // Sentinel key for the single item shown when switches can't be read; both network IDs are
        // set to it so the network bodies can tell the list holds no real switch.
        private const string ErrorDropdownItemId = "-1";
        // Applied when the model has no private network format, and also offered as one of the
        // dropdown presets.
        private const string DefaultPrivateNetworkFormat = "192.168.0.1/16";



        // HyperV2016 is always remote; every other key is remote only when a server name is
        // entered. For example, HyperV2019 with an empty name is local, so switches are read with
        // an empty server name and the name is cleared on save.
        private ServerType ServerType
        {
            get { return IsHyperV2016SettingsProvider || !string.IsNullOrEmpty(Model.ServerName) ? ServerType.Remote : ServerType.Local; }
        }

        // Each Is*SettingsProvider test matches one key from the class attribute; the form layout
        // and the bind steps branch on them.
        private bool IsHyperVSettingsProvider { get { return IsSettingsProvider("HyperV"); } }

        private bool IsHyperV2012SettingsProvider { get { return IsSettingsProvider("HyperV2012R2"); } }

        private bool IsHyperV2016SettingsProvider { get { return IsSettingsProvider("HyperV2016"); } }

        private bool IsHyperV2019SettingsProvider { get { return IsSettingsProvider("HyperV2019"); } }

        private bool IsHyperVscvmm { get { return IsSettingsProvider("HyperVSCVMM"); } }

        private bool IsReplicaServer { get { return _replicationMode == ReplicationMode.ReplicaServer; } }

        // AssociatedReplica mode, which shows the replica server dropdown fed by
        // BindReplicaServices.
        private bool EnabledReplica { get { return _replicationMode == ReplicationMode.AssociatedReplica; } }

        private bool IsRemoteServer { get { return ServerType == ServerType.Remote; } }

        protected override async Task OnInitializedAsync()
        {
            // Any exception below, including one from BindServices, stops the remaining steps and
            // is shown as a toast; a failing BindServices, for instance, skips the assignment of
            // Model.IsHyperVscvmm.
            try
            {
                // Base initialization runs first; the steps below read Model, ServiceId and
                // ServiceController.
                await base.OnInitializedAsync();



                // SCVMM has no external, management or private network panels, so its switches are
                // never read.
                if (!IsHyperVscvmm)
                {
                    await BindNetworksList();
                }

                Model.Provider = ProviderEditorControl;

                ManageNicConfig vNicConfig;
                // An unparsable or empty string leaves _manageNicConfig null.
                if (Enum.TryParse(Model.ManagementNicConfig, out vNicConfig))
                {
                    _manageNicConfig = vNicConfig;
                }

                ReplicationMode vMode;
                // Unparsable values fall back to None, so only the radio group of the replication
                // panel appears.
                _replicationMode = Enum.TryParse(Model.ReplicaMode, out vMode) ? vMode : ReplicationMode.None;

                // Only null is replaced; an empty string is the Custom choice and is kept.
                if (Model.PrivateNetworkFormat == null)
                {
                    Model.PrivateNetworkFormat = DefaultPrivateNetworkFormat;
                }

                // Runs after _replicationMode is set, because BindServices decides on the replica
                // checks from it.
                await BindServices();

                Model.IsHyperVscvmm = IsHyperVscvmm;
            }
            catch (Exception ex)
            {
                await Client.Helpers.ErrorHelper.ToastError(JsRuntime, ex);
            }
        }

        private async Task BindServices()
        {
            if (IsReplicaServer)
            {
                // In replica server mode the "ReplicaError" message shows while the host is no
                // replica server yet.
                _showReplicaError = !await ServiceController.IsReplicaServerExist(ServiceId, Model.ServerName);
            }

            // Thumbprints are offered as a dropdown in replica mode, for every provider with a
            // replication panel; a remote server types its thumbprint in instead.
            if (IsReplicaServer)
            {
                await BindCertificates();
            }

            // These four keys have the Replication panel, so only they need the associated-replica
            // list.
            if (IsHyperV2012SettingsProvider || IsHyperV2016SettingsProvider || IsHyperV2019SettingsProvider || IsHyperVscvmm)
            {
                await BindReplicaServices();
            }

            // Port profiles feed the SCVMM virtual network panel.
            if (IsHyperVscvmm)
            {
                await BindPortProfiles();
            }
        }

        // Returns false instead of throwing, so callers decide whether to report it; on failure
        // _portProfiles keeps its previous value.
        private async Task<bool> BindPortProfiles()
        {
            try
            {
                var response = await ServiceController.GetPortProfiles(ServiceId);
                _portProfiles = response.Select(x => new DropdownItem<string>(x.Key, x.Value)).ToArray();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task BindNetworksList()
        {
            try
            {
                // A local server is queried with an empty name; the response maps switch key to
                // display name.
                var response = await ServiceController.GetExternalSwitches(ServiceId, ServerType == ServerType.Local ? string.Empty : Model.ServerName);
                // Each list starts with an empty-key item meaning no connection; the management
                // body hides its extra fields while the chosen ID is empty.
                var externalNetworks = new List<DropdownItem<string>>
                {
                    new DropdownItem<string>(string.Empty, LocalizationHelper.Localize<HyperVSettings>(this, "DoNotConnectExternalNetwork"))
                };
                externalNetworks.AddRange(SelectDropdownItems(response));
                _externalNetworks = externalNetworks.ToArray();


                var managementNetworks = new List<DropdownItem<string>>
                {
                    new DropdownItem<string>(string.Empty, LocalizationHelper.Localize<HyperVSettings>(this, "DoNotConnectManagementNetwork"))
                };
                managementNetworks.AddRange(SelectDropdownItems(response));
                _managementNetworks = managementNetworks.ToArray();

                // Clears the error left by an earlier failed Connect.
                _showUnableToConnectError = false;
            }
            catch (Exception ex)
            {
                _showUnableToConnectError = true;
                _exceptionMessage = ex.Message;
                // Both dropdowns get one sentinel item and both IDs point at it. The model IDs are
                // not reset by a later successful bind.
                _externalNetworks = GetErrorDropdownItems();
                _managementNetworks = GetErrorDropdownItems();
                Model.ManagementNetworkId = ErrorDropdownItemId;
                Model.ExternalNetworkId = ErrorDropdownItemId;
            }
        }

        // Keeps the dictionary key as the item key and its value as the label, in the dictionary's
        // enumeration order.
        private static List<DropdownItem<string>> SelectDropdownItems(Dictionary<string, string> switches)
        {
            return switches.Select(x => new DropdownItem<string>(x.Key, x.Value)).ToList();
        }

        private DropdownItem<string>[] GetErrorDropdownItems()
        {
            var item = new DropdownItem<string>(ErrorDropdownItemId, LocalizationHelper.Localize<HyperVSettings>(this, "ErrorReadingNetworksList"));
            return new[] { item };
        }

        // Save path: a local server has its name blanked first, then the private NIC and
        // replication choices are copied into the model before the base class builds the
        // dictionary.
        public override async Task<Dictionary<string, string>> GetSettingsDictionary()
        {
            if (ServerType == ServerType.Local)
            {
                Model.ServerName = string.Empty;
            }

            Model.ManagementNicConfig = _manageNicConfig.ToString();

            // The plain HyperV key has no replication panel, so its ReplicaMode is left as loaded
            // and the server is not called.
            if (!IsHyperVSettingsProvider)
            {
                Model.ReplicaMode = _replicationMode.ToString();
                // Calls the server during save; an exception here propagates to the caller and the
                // base dictionary is not built.
                await SetUnsetReplication();
            }

            return await base.GetSettingsDictionary();
        }

        // Rebinds both network lists using the server name as currently typed.
        private async Task ConnectButtonHandler()
        {
            await BindNetworksList();
        }

        // Key "0" means no private network and hides the rest of the body; the empty key is Custom
        // and shows the IP and mask inputs; the other entries are presets stored as the format
        // string itself.
        private DropdownItem<string>[] GetPrivateNetworkFormats()
        {
            return new[]
            {
                new DropdownItem<string>("0", LocalizationHelper.Localize<HyperVSettings>(this, "DoNotConnectVPS")),
                new DropdownItem<string>("", LocalizationHelper.Localize<HyperVSettings>(this, "Custom")),
                new DropdownItem<string>(DefaultPrivateNetworkFormat, DefaultPrivateNetworkFormat),
                new DropdownItem<string>("172.16.0.1/12", "172.16.0.1/12"),
                new DropdownItem<string>("10.0.0.1/8", "10.0.0.1/8"),
            };
        }

        // Used both on save and by the Set button in the replication panel.
        private async Task SetUnsetReplication()
        {
            if (!IsReplicaServer)
            {
                // Runs for every mode but ReplicaServer, including None and AssociatedReplica.
                await ServiceController.UnsetReplicaServer(ServiceId, Model.ServerName);
                return;
            }

            // Sends the storage path and thumbprint from the replication panel; a false result
            // shows ReplicaError and a true one hides it.
            var result = await ServiceController.SetReplicaServer(new SetReplicaServerUi
            {
                ServiceId = ServiceId,
                RemoteServer = Model.ServerName,
                StoragePath = Model.ReplicaServerPath,
                Thumbprint = Model.ReplicaServerThumbprint
            });
            _showReplicaError = !result;
        }

        // Throws on failure; callers catch it in OnInitializedAsync or in the radio callback.
        private async Task BindCertificates()
        {
            var response = await ServiceController.GetCertificates(ServiceId, Model.ServerName);
            // The list is keyed by certificate title; the thumbprint is what is picked and saved,
            // and the title what is shown.
            _replicaServerThumbprints = response.Select(x => new DropdownItem<string>(x.Value, x.Key)).ToArray();
        }

        // Keys are the IDs stored in Model.ReplicaServerId; values are the labels shown.
        private async Task BindReplicaServices()
        {
            var response = await ServiceController.GetReplicaServices(ServiceId);
            _replicaServers = response.Select(x => new DropdownItem<string>(x.Key, x.Value)).ToArray();
        }

        // SCVMM connection test. A null server name counts as not found without a call, while an
        // empty string still goes to ConnectToScmmServer.
        private async Task TestConnectionButtonHandler()
        {
            try
            {
                var connected = Model.ServerName != null;
                if (connected)
                {
                    connected = await ServiceController.ConnectToScmmServer(ServiceId, Model.ServerName);
                }

                if (connected)
                {
                    // Port profiles are reloaded only after a successful connection; the success
                    // toast appears only if they load, and a load failure shows nothing because
                    // BindPortProfiles swallows it.
                    var res = await BindPortProfiles();
                    if (res)
                    {
                        await JsHelper.ToastSuccess(JsRuntime);
                    }
                }
                else
                {
                    await JsHelper.ToastError(JsRuntime, LocalizationHelper.Localize<HyperVSettings>(this, "ServerNotFound"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions here come from the connect call or the toasts, since BindPortProfiles
                // does not throw.
                await Client.Helpers.ErrorHelper.ToastError(JsRuntime, ex, LocalizationHelper.Localize<HyperVSettings>(this, "PortProfilesError"));
                _showPortProfilesError = true;
                _exceptionMessage = ex.Message;
            }
        }

        // The spinner wraps the form; the form is built only once Model exists, and the reference
        // capture stores the rendered EditForm in Form.
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SpinnerWrapper>(0);
            builder.AddAttribute(1, "IsLoading", IsLoading);
            builder.AddAttribute(2, "DisplayLabel", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                if (Model != null)
                {
                    content.OpenComponent<EditForm>(0);
                    content.AddAttribute(1, "Model", (object)Model);
                    // The edit context is not used; the method group BuildFormBody itself serves
                    // as the fragment.
                    content.AddAttribute(2, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => BuildFormBody));
                    content.AddComponentReferenceCapture(3, value => Form = (EditForm)value);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        // Panels get fixed sequence numbers 1 to 7 so the diff can match each panel across renders
        // even when some are skipped.
        private void BuildFormBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomValidationSummary>(0);
            builder.CloseComponent();

            AddPanel(builder, 1, IsHyperVscvmm ? "SCVMMServer" : "HyperVServer", BuildServerBody);
            AddPanel(builder, 2, "GeneralSettings", BuildGeneralSettingsBody);

            if (IsHyperV2012SettingsProvider || IsHyperV2016SettingsProvider || IsHyperV2019SettingsProvider || IsHyperVscvmm)
            {
                AddPanel(builder, 3, "Replication", BuildReplicationBody);
            }

            // SCVMM gets the virtual network panel and returns before the three host network
            // panels.
            if (IsHyperVscvmm)
            {
                AddPanel(builder, 4, "VirtualNetwork", BuildVirtualNetworkBody);
                return;
            }

            AddPanel(builder, 5, "ExternalNetwork", BuildExternalNetworkBody);
            AddPanel(builder, 6, "ManagementNetwork", BuildManagementNetworkBody);
            AddPanel(builder, 7, "PrivateNetwork", BuildPrivateNetworkBody);
        }

        private void BuildServerBody(RenderTreeBuilder builder)
        {
            // 2016, 2019 and SCVMM ask for a server name with a Connect or TestConnection button;
            // HyperV and HyperV2012R2 show a remote-host note above the same input. The two
            // branches use disjoint sequence numbers, and the error blocks after them use 8 to 11.
            if (IsHyperV2016SettingsProvider || IsHyperV2019SettingsProvider || IsHyperVscvmm)
            {
                AddEditor(builder, 0, () => Model.ServerName, content => AddTextInput(content, 0, Model.ServerName, value => Model.ServerName = value));
                builder.OpenComponent<FormGroup>(1);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(group =>
                {
                    // SCVMM tests the connection and loads port profiles; the other keys reload
                    // the switch lists.
                    if (IsHyperVscvmm)
                    {
                        AddButton(group, 0, "TestConnection", TestConnectionButtonHandler, false);
                        return;
                    }
                    AddButton(group, 1, "Connect", ConnectButtonHandler, true);
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<FormGroup>(3);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenElement(0, "span");
                    group.AddContent(1, LocalizationHelper.Localize<HyperVSettings>(this, "RemoteHyperV"));
                    group.CloseElement();
                }));
                builder.CloseComponent();
                AddEditor(builder, 5, () => Model.ServerName, content => AddTextInput(content, 0, Model.ServerName, value => Model.ServerName = value));
                builder.OpenComponent<FormGroup>(6);
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(group => AddButton(group, 0, "Connect", ConnectButtonHandler, true)));
                builder.CloseComponent();
            }

            // Lists four localized possible reasons, followed by the raw exception message.
            if (_showUnableToConnectError)
            {
                builder.OpenComponent<FormGroup>(8);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenElement(0, "h2");
                    group.AddAttribute(1, "class", "error-color");
                    group.AddContent(2, LocalizationHelper.Localize<HyperVSettings>(this, "UnableToConnect"));
                    group.CloseElement();
                    group.OpenElement(3, "span");
                    group.AddAttribute(4, "class", "error-color");
                    group.AddContent(5, LocalizationHelper.Localize<HyperVSettings>(this, "PossibleReasons"));
                    group.CloseElement();
                    group.OpenElement(6, "ul");
                    group.AddAttribute(7, "class", "error-color");
                    group.OpenElement(8, "li");
                    group.AddContent(9, LocalizationHelper.Localize<HyperVSettings>(this, "PossibleReason1"));
                    group.CloseElement();
                    group.OpenElement(10, "li");
                    group.AddContent(11, LocalizationHelper.Localize<HyperVSettings>(this, "PossibleReason2"));
                    group.CloseElement();
                    group.OpenElement(12, "li");
                    group.AddContent(13, LocalizationHelper.Localize<HyperVSettings>(this, "PossibleReason3"));
                    group.CloseElement();
                    group.OpenElement(14, "li");
                    group.AddContent(15, LocalizationHelper.Localize<HyperVSettings>(this, "PossibleReason4"));
                    group.CloseElement();
                    group.CloseElement();
                    group.OpenElement(16, "span");
                    group.AddAttribute(17, "class", "error-color");
                    group.AddContent(18, _exceptionMessage);
                    group.CloseElement();
                }));
                builder.CloseComponent();
            }

            if (_showPortProfilesError)
            {
                builder.OpenComponent<FormGroup>(10);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenElement(0, "h2");
                    group.AddAttribute(1, "class", "error-color");
                    group.AddContent(2, LocalizationHelper.Localize<HyperVSettings>(this, "PortProfilesError"));
                    group.CloseElement();
                    group.OpenElement(3, "span");
                    group.AddAttribute(4, "class", "error-color");
                    group.AddContent(5, _exceptionMessage);
                    group.CloseElement();
                }));
                builder.CloseComponent();
            }
        }

        // Storage spaces is offered only to 2016, 2019 and SCVMM.
        private void BuildGeneralSettingsBody(RenderTreeBuilder builder)
        {
            if (IsHyperV2016SettingsProvider || IsHyperV2019SettingsProvider || IsHyperVscvmm)
            {
                builder.OpenComponent<FormGroup>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
                    AddCheckBox(group, 0, () => Model.UseStorageSpaces, Model.UseStorageSpaces, value => Model.UseStorageSpaces = value)));
                builder.CloseComponent();
            }

            // While storage spaces is off, the root folder is asked of every key but plain HyperV.
            // HyperV2012R2 has no checkbox, so for it this reads whatever value the model loaded.
            if (!Model.UseStorageSpaces)
            {
                if (IsHyperV2016SettingsProvider || IsHyperV2019SettingsProvider || IsHyperVscvmm || IsHyperV2012SettingsProvider)
                {
                    AddEditor(builder, 2, () => Model.RootFolder, content =>
                    {
                        AddTextInput(content, 0, Model.RootFolder, value => Model.RootFolder = value);
                        content.OpenElement(1, "span");
                        content.AddAttribute(2, "class", "help-block");
                        content.AddContent(3, LocalizationHelper.Localize<HyperVSettings>(this, "SupportedVariables"));
                        content.CloseElement();
                    });
                }
            }

            // Only plain HyperV asks for an OS templates path.
            if (IsHyperVSettingsProvider)
            {
                AddEditor(builder, 3, () => Model.OsTemplatesPath, content => AddTextInput(content, 0, Model.OsTemplatesPath, value => Model.OsTemplatesPath = value));
            }

            AddEditor(builder, 4, () => Model.ExportedVpsPath, content => AddTextInput(content, 0, Model.ExportedVpsPath, value => Model.ExportedVpsPath = value));

            // The cluster name is asked only when highly available is ticked, and only for 2019
            // and SCVMM.
            if (IsHyperV2019SettingsProvider || IsHyperVscvmm)
            {
                builder.OpenComponent<FormGroup>(5);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(group =>
                    AddCheckBox(group, 0, () => Model.HighlyAvailable, Model.HighlyAvailable, value => Model.HighlyAvailable = value)));
                builder.CloseComponent();

                if (Model.HighlyAvailable)
                {
                    AddEditor(builder, 7, () => Model.Cluster, content => AddTextInput(content, 0, Model.Cluster, value => Model.Cluster = value));
                }
            }
        }

        private void BuildReplicationBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<RadioEnum<ReplicationMode>>(0);
                group.AddAttribute(1, "Inline", false);
                group.AddAttribute(2, "SelectedItem", _replicationMode);
                // Only the private field changes here. The model's ReplicaMode is written from it
                // in GetSettingsDictionary. Switching to replica server mode loads the thumbprints
                // that its dropdown offers, once.
                group.AddAttribute(3, "SelectedItemChanged", EventCallback.Factory.Create<ReplicationMode>(this, async value =>
                {
                    _replicationMode = value;
                    try
                    {
                        if (IsReplicaServer && _replicaServerThumbprints == null)
                            await BindCertificates();
                    }
                    catch (Exception ex)
                    {
                        await Client.Helpers.ErrorHelper.ToastError(JsRuntime, ex);
                    }
                }));
                group.CloseComponent();
            }));
            builder.CloseComponent();

            // Associated replica mode picks a server from the list loaded in BindServices, while
            // replica server mode configures this host itself.
            if (EnabledReplica)
            {
                AddEditor(builder, 2, () => Model.ReplicaServerId, content =>
                    AddDropdown(content, 0, _replicaServers, true, Model.ReplicaServerId, value => Model.ReplicaServerId = value));
            }

            if (IsReplicaServer)
            {
                AddEditor(builder, 3, () => Model.ReplicaServerPath, content => AddTextInput(content, 0, Model.ReplicaServerPath, value => Model.ReplicaServerPath = value));
                AddEditor(builder, 4, () => Model.ReplicaServerThumbprint, content =>
                {
                    if (IsRemoteServer)
                    {
                        AddTextInput(content, 0, Model.ReplicaServerThumbprint, value => Model.ReplicaServerThumbprint = value);
                        return;
                    }
                    AddDropdown(content, 1, _replicaServerThumbprints, true, Model.ReplicaServerThumbprint, value => Model.ReplicaServerThumbprint = value);
                });
                builder.OpenComponent<FormGroup>(5);
                // The Set button applies replication at once through SetUnsetReplication, without
                // saving the rest of the form.
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(group => AddButton(group, 0, "Set", SetUnsetReplication, true)));
                builder.CloseComponent();

                if (_showReplicaError)
                {
                    builder.OpenElement(7, "span");
                    builder.AddAttribute(8, "class", "error-color");
                    builder.AddContent(9, LocalizationHelper.Localize<HyperVSettings>(this, "ReplicaError"));
                    builder.CloseElement();
                }
            }
        }

        // Port profiles come from BindServices at load or from a successful TestConnection.
        private void BuildVirtualNetworkBody(RenderTreeBuilder builder)
        {
            AddEditor(builder, 0, () => Model.PortProfileId, content =>
                AddDropdown(content, 0, _portProfiles, true, Model.PortProfileId, value => Model.PortProfileId = value));
        }

        private void BuildExternalNetworkBody(RenderTreeBuilder builder)
        {
            AddEditor(builder, 0, () => Model.ExternalNetworkId, content =>
                AddDropdown(content, 0, _externalNetworks, true, Model.ExternalNetworkId, value => Model.ExternalNetworkId = value));

            if (!string.IsNullOrEmpty(Model.ExternalNetworkId) && !string.Equals(Model.ManagementNetworkId, ErrorDropdownItemId, StringComparison.InvariantCultureIgnoreCase))
            {
                AddEditor(builder, 1, () => Model.ExternalPreferredNameServer, content => AddTextInput(content, 0, Model.ExternalPreferredNameServer, value => Model.ExternalPreferredNameServer = value));
                AddEditor(builder, 2, () => Model.ExternalAlternateNameServer, content => AddTextInput(content, 0, Model.ExternalAlternateNameServer, value => Model.ExternalAlternateNameServer = value));
                AddCheckBox(builder, 3, () => Model.AutoAssignExternalIP, Model.AutoAssignExternalIP, value => Model.AutoAssignExternalIP = value, "mb-0 mr-2");
            }
        }

        private void BuildManagementNetworkBody(RenderTreeBuilder builder)
        {
            AddEditor(builder, 0, () => Model.ManagementNetworkId, content =>
                AddDropdown(content, 0, _managementNetworks, true, Model.ManagementNetworkId, value => Model.ManagementNetworkId = value));

            // Extra fields appear only for a real management network: not the empty no-connect key
            // and not the error sentinel.
            if (!string.IsNullOrEmpty(Model.ManagementNetworkId) && !string.Equals(Model.ManagementNetworkId, ErrorDropdownItemId, StringComparison.InvariantCultureIgnoreCase))
            {
                builder.OpenComponent<EditorWithLabel>(1);
                builder.AddAttribute(2, "Label", LocalizationHelper.Localize<HyperVSettings>(this, "NetworkAdapterConfiguration"));
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                {
                    // The NIC choice binds to the private field, not the model;
                    // GetSettingsDictionary copies it over.
                    content.OpenComponent<DropdownEnum<ManageNicConfig>>(0);
                    content.AddAttribute(1, "Style", ButtonStyle.Secondary);
                    content.AddAttribute(2, "Value", _manageNicConfig);
                    content.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<ManageNicConfig?>(this, value => _manageNicConfig = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                AddEditor(builder, 4, () => Model.ManagementPreferredNameServer, content => AddTextInput(content, 0, Model.ManagementPreferredNameServer, value => Model.ManagementPreferredNameServer = value));
                AddEditor(builder, 5, () => Model.ManagementAlternateNameServer, content => AddTextInput(content, 0, Model.ManagementAlternateNameServer, value => Model.ManagementAlternateNameServer = value));
            }
        }

        private void BuildPrivateNetworkBody(RenderTreeBuilder builder)
        {
            // Not first-selected by default, so the stored format decides the selection; at load a
            // null format is set to the default preset.
            AddEditor(builder, 0, () => Model.PrivateNetworkFormat, content =>
                AddDropdown(content, 0, GetPrivateNetworkFormats(), false, Model.PrivateNetworkFormat, value => Model.PrivateNetworkFormat = value));

            // Ordinal comparison against the "0" no-connect key; null and empty both pass and fall
            // into the Custom branch below.
            if (!string.Equals(Model.PrivateNetworkFormat, "0", StringComparison.InvariantCulture))
            {
                if (string.IsNullOrEmpty(Model.PrivateNetworkFormat))
                {
                    AddEditor(builder, 1, () => Model.PrivateIPAddress, content =>
                    {
                        AddTextInput(content, 0, Model.PrivateIPAddress, value => Model.PrivateIPAddress = value);
                        content.OpenElement(1, "span");
                        content.AddContent(2, "/");
                        content.CloseElement();
                        AddTextInput(content, 3, Model.PrivateSubnetMask, value => Model.PrivateSubnetMask = value);
                    });
                }

                AddEditor(builder, 2, () => Model.PrivateDefaultGateway, content => AddTextInput(content, 0, Model.PrivateDefaultGateway, value => Model.PrivateDefaultGateway = value));
                AddEditor(builder, 3, () => Model.PrivatePreferredNameServer, content => AddTextInput(content, 0, Model.PrivatePreferredNameServer, value => Model.PrivatePreferredNameServer = value));
                AddEditor(builder, 4, () => Model.PrivateAlternateNameServer, content => AddTextInput(content, 0, Model.PrivateAlternateNameServer, value => Model.PrivateAlternateNameServer = value));
            }
        }

        // Each helper opens a region so the caller's sequence number identifies the whole block
        // and the inner numbering can restart at zero.
        private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize<HyperVSettings>(this, headerKey))));
            builder.AddAttribute(2, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        // The For expression lets the labelled editor resolve the field it describes; the content
        // fragment supplies the actual input.
        private void AddEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddAttribute(1, "For", field);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TextInput<string>>(0);
            builder.AddAttribute(1, "Value", value);
            builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        // The Class attribute is passed only when a class is given; otherwise no Class attribute
        // is sent.
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue, string cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddAttribute(1, "LabelClass", "form-label");
            if (cssClass != null)
            {
                builder.AddAttribute(2, "Class", cssClass);
            }
            builder.AddAttribute(3, "For", field);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        // IsFirstSelectedByDefault is passed only when true; when false the attribute is absent
        // rather than false.
        private void AddDropdown(RenderTreeBuilder builder, int sequence, IEnumerable<DropdownItem<string>> items, bool firstSelectedByDefault, string selectedKey, Action<string> setSelectedKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Dropdown<string>>(0);
            builder.AddAttribute(1, "Items", items);
            builder.AddAttribute(2, "Style", ButtonStyle.Secondary);
            if (firstSelectedByDefault)
            {
                builder.AddAttribute(3, "IsFirstSelectedByDefault", true);
            }
            builder.AddAttribute(4, "SelectedKey", selectedKey);
            builder.AddAttribute(5, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, setSelectedKey));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        // Buttons with an icon always use the Connect icon, including the Set button; the text
        // comes from a localization key.
        private void AddButton(RenderTreeBuilder builder, int sequence, string textKey, Func<Task> onClick, bool withIcon)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Button>(0);
            if (withIcon)
            {
                builder.AddAttribute(1, "IconClass", Client.Helpers.IconsHelper.Class(IconUi.Connect));
            }
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create(this, onClick));
            builder.AddAttribute(3, "Style", ButtonStyle.Secondary);
            builder.AddAttribute(4, "Type", ButtonType.Button);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize<HyperVSettings>(this, textKey))));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
