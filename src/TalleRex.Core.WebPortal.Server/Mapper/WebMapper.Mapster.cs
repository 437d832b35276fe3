/*
 * Converts between the key/value UserSettings store and four web portal settings DTOs:
 * team-channel document settings, the document indexing policy, the AI reporting policy and the
 * RDS policy. Each direction pairs a Mapperly-generated partial method with a hand-written public
 * wrapper. Going from UserSettings to a DTO, the generated Core method copies the ordinary
 * properties, skipping the dictionary members and the key-backed targets; the wrapper then fills
 * those targets by reading string keys inside Safe. Going back, a local Construct function creates
 * the instance and sets its keys through the indexer, and the generated FillUserSettingsTypeCore
 * then copies the remaining properties onto that same instance. For a saved value to come back
 * into the same property, the key strings and value formats each writer uses must match what the
 * matching reader expects.
 */
using TalleRex.EnterpriseServer.Base.Users;
using NodaTime.Text;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;
using System;
using System.Linq;
using System.Globalization;
namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {

        /* TeamChannelSettings → TeamChannelSettingsUi */
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.TeamAccessToken))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.IsMe))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.State))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.Changed))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ControlId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ParentId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.MethodAccess))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.LoginSettings))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.MSCommonService))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ClientCertificate))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ClientCertificateBase64))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ClientCertificatePassword))]
        public static partial TeamChannelSettingsUi? ToTeamChannelSettingsUi(this TeamChannelSettings? source);


        // EF UserSettings → TeamChannelSettingsUi

        // To avoid default implementation from mapper
        [MapperIgnoreSource("Item[]")]
        [MapperIgnoreSource(nameof(UserSettings.Count))]
        [MapperIgnoreSource(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreSource(nameof(UserSettings.Keys))]
        [MapperIgnoreSource(nameof(UserSettings.Values))]
        [MapperIgnoreSource(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreSource(nameof(UserSettings.Properties))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.TeamAccessToken))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.IsMe))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.State))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.Changed))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ControlId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ParentId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.MethodAccess))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.LoginSettings))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.MSCommonService))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ClientCertificate))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ClientCertificateBase64))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ClientCertificatePassword))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.TeamId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.TeamDisplayName))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.TeamWebUrl))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ChannelId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ChannelDisplayName))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.ChannelWebUrl))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.DriveId))]
        [MapperIgnoreTarget(nameof(TeamChannelSettingsUi.FolderId))]
        private static partial TeamChannelSettingsUi? ToTeamChannelSettingsUiCore(UserSettings? source);

        /// <summary>
        /// Extension overload for UserSettings. The eight team, channel, drive and folder values
        /// sit behind string keys rather than properties, so the generated Core is told to skip
        /// them as targets and this method fills them afterwards.
        /// </summary>
        public static TeamChannelSettingsUi? ToTeamChannelSettingsUi(this UserSettings? source)
        {
            // A null source returns here, before the generated Core runs, so Core is only ever
            // called with a non-null argument from this method.
            if (source == null) return null;

            // The null-forgiving operator relies on the check above: for a non-null source, the
            // generated mapping is taken to return an object.
            var dest = ToTeamChannelSettingsUiCore(source)!;

            // Each key is read through the indexer inside a Safe lambda, so the lookup runs within
            // that helper rather than directly here. These eight keys are exactly the ones
            // ToUserSettings(TeamChannelSettingsUi) writes, which keeps the round trip aligned.
            dest.TeamId = Safe(() => source[UserSettings.DOCUMENTS_USER_TEAM_ID]);
            dest.TeamDisplayName = Safe(() => source[UserSettings.DOCUMENTS_USER_TEAM_DISPLAY_NAME]);
            dest.TeamWebUrl = Safe(() => source[UserSettings.DOCUMENTS_USER_TEAM_WEB_URL]);
            dest.ChannelId = Safe(() => source[UserSettings.DOCUMENTS_USER_CHANNEL_ID]);
            dest.ChannelDisplayName = Safe(() => source[UserSettings.DOCUMENTS_USER_CHANNEL_DISPLAY_NAME]);
            dest.ChannelWebUrl = Safe(() => source[UserSettings.DOCUMENTS_USER_CHANNEL_WEB_URL]);
            dest.DriveId = Safe(() => source[UserSettings.DOCUMENTS_USER_DRIVE_ID]);
            dest.FolderId = Safe(() => source[UserSettings.DOCUMENTS_USER_FOLDER_ID]);

            // dest now holds both the properties copied by the generator and the eight key-backed
            // values.
            return dest;
        }

        /* TeamChannelSettingsUi → UserSettings (EF) */

        // To avoid default implementation from mapper
        [MapperIgnoreTarget("Item[]")]
        [MapperIgnoreTarget(nameof(UserSettings.Count))]
        [MapperIgnoreTarget(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreTarget(nameof(UserSettings.Keys))]
        [MapperIgnoreTarget(nameof(UserSettings.Values))]
        [MapperIgnoreTarget(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreTarget(nameof(UserSettings.Properties))]

        private static partial void FillUserSettingsTypeCore(TeamChannelSettingsUi source, UserSettings target);

        /// <summary>
        /// Unlike the reverse mapping at the top of this class, this is a plain static method
        /// rather than an extension, so callers pass the DTO as an argument.
        /// </summary>
        public static UserSettings? ToUserSettings(TeamChannelSettingsUi? source)
        {
            // Sets the eight keys through the indexer in an object initializer, so they already
            // exist before the generated copy runs. The key set mirrors the reads in
            // ToTeamChannelSettingsUi, and each value is stored as the DTO holds it, null
            // included.
            static UserSettings Construct(TeamChannelSettingsUi src)
            {
                return new UserSettings()
                {
                    [UserSettings.DOCUMENTS_USER_TEAM_ID] = src.TeamId,
                    [UserSettings.DOCUMENTS_USER_TEAM_DISPLAY_NAME] = src.TeamDisplayName,
                    [UserSettings.DOCUMENTS_USER_TEAM_WEB_URL] = src.TeamWebUrl,
                    [UserSettings.DOCUMENTS_USER_CHANNEL_ID] = src.ChannelId,
                    [UserSettings.DOCUMENTS_USER_CHANNEL_DISPLAY_NAME] = src.ChannelDisplayName,
                    [UserSettings.DOCUMENTS_USER_CHANNEL_WEB_URL] = src.ChannelWebUrl,
                    [UserSettings.DOCUMENTS_USER_DRIVE_ID] = src.DriveId,
                    [UserSettings.DOCUMENTS_USER_FOLDER_ID] = src.FolderId
                };
            }

            // A null DTO yields null rather than an empty UserSettings.
            if (source == null) { return null; }

            var dest = Construct(source);

            // Copies the DTO's remaining matching properties onto the same instance. The indexer,
            // Keys, Values, Count, IsReadOnly, Properties and repository members are ignored as
            // targets, so this step adds to what Construct set instead of working through the
            // dictionary surface.
            FillUserSettingsTypeCore(source, dest);

            return dest;
        }


        /* EF UserSettings → DocumentIndexingPolicyUi */
        // To avoid default implementation from mapper
        [MapperIgnoreSource("Item[]")]
        [MapperIgnoreSource(nameof(UserSettings.Count))]
        [MapperIgnoreSource(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreSource(nameof(UserSettings.Keys))]
        [MapperIgnoreSource(nameof(UserSettings.Values))]
        [MapperIgnoreSource(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreSource(nameof(UserSettings.Properties))]
        [MapperIgnoreTarget(nameof(DocumentIndexingPolicyUi.UserType))]
        [MapperIgnoreTarget(nameof(DocumentIndexingPolicyUi.DocumentIndexingEnabled))]
        [MapperIgnoreTarget(nameof(DocumentIndexingPolicyUi.MaxFileSizeMb))]
        [MapperIgnoreTarget(nameof(DocumentIndexingPolicyUi.AzureSearchDocumentIndexName))]
        private static partial DocumentIndexingPolicyUi? ToDocumentIndexingPolicyUiCore(UserSettings? source);

        /// <summary>
        /// The generated Core copies plain properties and skips UserType and the three policy
        /// values; those three are read from keys below. UserType is left as the newly created
        /// object has it.
        /// </summary>
        public static DocumentIndexingPolicyUi? ToDocumentIndexingPolicyUi(UserSettings? source)
        {
            if (source == null) return null;

            var dest = ToDocumentIndexingPolicyUiCore(source)!;

            // Each value is computed in its own Safe lambda, so how a failed read is handled is
            // decided by that helper, separately for each property.
            dest.DocumentIndexingEnabled = Safe(() =>
            {
                // A missing key falls back to "False" before conversion. Convert.ToBoolean on a
                // string accepts "True" or "False" in any letter case and with surrounding spaces,
                // so "true" gives true. Any other text, such as "1" or "yes", throws
                // FormatException inside the Safe call.
                var val = source[UserSettings.DOCUMENT_INDEXING_ENABLED] ?? bool.FalseString;
                return Convert.ToBoolean(val, CultureInfo.InvariantCulture);
            }
            );

            dest.MaxFileSizeMb = Safe(() =>
            {
                // The invariant-culture TryParse keeps bad text from throwing. "100" gives 100,
                // while a missing key (null), "abc" or "12.5" all fail to parse and fall back to
                // 50. Zero and negative numbers parse and pass through unchanged, because no range
                // is checked here.
                return int.TryParse(source[UserSettings.DOCUMENT_INDEXING_MAX_FILE_SIZE_MB], CultureInfo.InvariantCulture, out var val) ? val : 50;
            }
            );

            dest.AzureSearchDocumentIndexName = Safe(() =>
            {
                // A missing index name becomes an empty string rather than null, so the DTO never
                // carries null for this value from here.
                return source[UserSettings.DOCUMENT_INDEXING_AZURE_SEARCH_DOCUMENT_INDEX_NAME] ?? string.Empty;
            });


            return dest;
        }

        // To avoid default implementation from mapper
        [MapperIgnoreTarget("Item[]")]
        [MapperIgnoreTarget(nameof(UserSettings.Count))]
        [MapperIgnoreTarget(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreTarget(nameof(UserSettings.Keys))]
        [MapperIgnoreTarget(nameof(UserSettings.Values))]
        [MapperIgnoreTarget(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreTarget(nameof(UserSettings.Properties))]

        private static partial void FillUserSettingsTypeCore(DocumentIndexingPolicyUi source, UserSettings target);

        public static UserSettings? ToUserSettings(DocumentIndexingPolicyUi? source)
        {
            static UserSettings Construct(DocumentIndexingPolicyUi src)
            {
                // bool.ToString with the invariant culture gives "True" or "False", and the int is
                // written in invariant digits (50 → "50"); both parse back to the same values. A
                // null index name is stored as an empty string, matching the reader's fallback.
                return new UserSettings()
                {
                    [UserSettings.DOCUMENT_INDEXING_ENABLED] = src.DocumentIndexingEnabled.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.DOCUMENT_INDEXING_MAX_FILE_SIZE_MB] = src.MaxFileSizeMb.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.DOCUMENT_INDEXING_AZURE_SEARCH_DOCUMENT_INDEX_NAME] = src.AzureSearchDocumentIndexName ?? string.Empty
                };
            }

            // Null input returns null before Construct, because Construct dereferences src.
            if (source == null) { return null; }

            var dest = Construct(source);

            // Runs after Construct so that the generated copy works on the instance that already
            // holds the three policy keys.
            FillUserSettingsTypeCore(source, dest);

            return dest;
        }


        /* EF UserSettings → AiReportingPolicyUi */
        // To avoid default implementation from mapper
        [MapperIgnoreSource("Item[]")]
        [MapperIgnoreSource(nameof(UserSettings.Count))]
        [MapperIgnoreSource(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreSource(nameof(UserSettings.Keys))]
        [MapperIgnoreSource(nameof(UserSettings.Values))]
        [MapperIgnoreSource(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreSource(nameof(UserSettings.Properties))]
        [MapperIgnoreTarget(nameof(AiReportingPolicyUi.UserType))]
        [MapperIgnoreTarget(nameof(AiReportingPolicyUi.AiReportingEnabled))]
        [MapperIgnoreTarget(nameof(AiReportingPolicyUi.BlobStorageConnectionString))]
        private static partial AiReportingPolicyUi? ToAiReportingPolicyUiCore(UserSettings? source);

        public static AiReportingPolicyUi? ToAiReportingPolicyUi(UserSettings? source)
        {
            if (source == null) return null;

            var dest = ToAiReportingPolicyUiCore(source)!;

            // Unlike the indexing policy, there is no explicit fallback before conversion.
            // Convert.ToBoolean returns false for a null string, so a missing key still reads as
            // false, but text other than "True"/"False" throws inside Safe.
            dest.AiReportingEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.AI_REPORTING_ENABLED], CultureInfo.InvariantCulture));
            // Copied exactly as stored, with no empty-string fallback, unlike the index name
            // above.
            dest.BlobStorageConnectionString = Safe(() => source[UserSettings.AI_REPORTING_BLOB_CONNECTION_STRING]);

            return dest;
        }

        // To avoid default implementation from mapper
        [MapperIgnoreTarget("Item[]")]
        [MapperIgnoreTarget(nameof(UserSettings.Count))]
        [MapperIgnoreTarget(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreTarget(nameof(UserSettings.Keys))]
        [MapperIgnoreTarget(nameof(UserSettings.Values))]
        [MapperIgnoreTarget(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreTarget(nameof(UserSettings.Properties))]

        private static partial void FillUserSettingsTypeCore(AiReportingPolicyUi source, UserSettings target);

        /// <summary>
        /// Reverse of ToAiReportingPolicyUi; it writes the same two keys that method reads.
        /// </summary>
        public static UserSettings? ToUserSettings(AiReportingPolicyUi? source)
        {
            static UserSettings Construct(AiReportingPolicyUi src)
            {
                // The enabled flag is written as "True" or "False". The connection string is
                // trimmed before it is stored, so "  abc  " is saved as "abc", and a null
                // connection string is saved as an empty string.
                return new UserSettings()
                {
                    [UserSettings.AI_REPORTING_ENABLED] = src.AiReportingEnabled.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.AI_REPORTING_BLOB_CONNECTION_STRING] = (src.BlobStorageConnectionString ?? string.Empty).Trim(),
                };
            }

            // Null input returns null; Construct is never reached with a null DTO.
            if (source == null) { return null; }

            var dest = Construct(source);

            // Fills the remaining properties on the instance Construct already keyed; the order
            // matters because this call needs the target to exist.
            FillUserSettingsTypeCore(source, dest);

            return dest;
        }


        /* EF UserSettings → SettingsRdsPolicy */
        // To avoid default implementation from mapper
        [MapperIgnoreSource("Item[]")]
        [MapperIgnoreSource(nameof(UserSettings.Count))]
        [MapperIgnoreSource(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreSource(nameof(UserSettings.Keys))]
        [MapperIgnoreSource(nameof(UserSettings.Values))]
        [MapperIgnoreSource(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreSource(nameof(UserSettings.Properties))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.UserType))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.LockScreenTimeout))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.LockScreenTimeoutAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.LockScreenTimeoutUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RemoveRunCommandAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RemoveRunCommandUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RemovePowershellAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RemovePowershellUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.HideCDrive))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.HideCDriveAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.HideCDriveUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RemoveShutdownAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RemoveShutdownUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DisableTaskManagerAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DisableTaskManagerUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.ChangeDesktopAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.ChangeDesktopUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DisableScreenSaverAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DisableScreenSaverUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.ViewSessionAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.ViewSessionUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.ControlSessionAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.ControlSessionUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DisableCmdAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DisableCmdUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RedirectDefaultPrinterAdministrators))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.RedirectDefaultPrinterUsers))]
        [MapperIgnoreTarget(nameof(SettingsRdsPolicy.DriveSpaceThreshold))]
        private static partial SettingsRdsPolicy? ToSettingsRdsPolicyCore(UserSettings? source);

        /// <summary>
        /// Reads the RDS policy from fixed key strings. Several keys differ from the property
        /// names: RemovePowershellAdministrators reads "RemovePowershellCommandAdministrators" and
        /// ViewSessionUsers reads "RDSViewWithoutPermissionUsers". For that reason the mapping
        /// cannot be generated by name, and the 27 values below are ignored in Core and set here.
        /// </summary>
        public static SettingsRdsPolicy? ToSettingsRdsPolicy(UserSettings? source)
        {
            if (source == null) return null;

            // The null-forgiving operator is backed by the null check just above.
            var destination = ToSettingsRdsPolicyCore(source)!;

            // The three enum settings (lock screen timeout, the C drive value and the drive space
            // threshold) use keys ending in "Value" and go through ParseEnum. Every other key is a
            // flag read through ToBoolean.
            destination.LockScreenTimeout = Safe(() => ParseEnum<ScreenSaverTimeOuts>(source["LockScreenTimeoutValue"]));
            destination.LockScreenTimeoutAdministrators = Safe(() => ToBoolean(source["LockScreenTimeoutAdministrators"]));
            destination.LockScreenTimeoutUsers = Safe(() => ToBoolean(source["LockScreenTimeoutUsers"]));
            destination.RemoveRunCommandAdministrators = Safe(() => ToBoolean(source["RemoveRunCommandAdministrators"]));
            destination.RemoveRunCommandUsers = Safe(() => ToBoolean(source["RemoveRunCommandUsers"]));
            // The PowerShell keys contain "Command", which the property names leave out; the
            // writer uses the same spelling.
            destination.RemovePowershellAdministrators = Safe(() => ToBoolean(source["RemovePowershellCommandAdministrators"]));
            destination.RemovePowershellUsers = Safe(() => ToBoolean(source["RemovePowershellCommandUsers"]));
            destination.HideCDrive = Safe(() => ParseEnum<RestrictDrivesMyComputer>(source["HideCDriveValue"]));
            destination.HideCDriveAdministrators = Safe(() => ToBoolean(source["HideCDriveAdministrators"]));
            destination.HideCDriveUsers = Safe(() => ToBoolean(source["HideCDriveUsers"]));
            // The shutdown keys read "RemoveShutdownRestart…", and the desktop, screen saver,
            // session, CMD and printer keys below are also named differently from their
            // properties.
            destination.RemoveShutdownAdministrators = Safe(() => ToBoolean(source["RemoveShutdownRestartAdministrators"]));
            destination.RemoveShutdownUsers = Safe(() => ToBoolean(source["RemoveShutdownRestartUsers"]));
            destination.DisableTaskManagerAdministrators = Safe(() => ToBoolean(source["DisableTaskManagerAdministrators"]));
            destination.DisableTaskManagerUsers = Safe(() => ToBoolean(source["DisableTaskManagerUsers"]));
            destination.ChangeDesktopAdministrators = Safe(() => ToBoolean(source["ChangingDesktopDisabledAdministrators"]));
            destination.ChangeDesktopUsers = Safe(() => ToBoolean(source["ChangingDesktopDisabledUsers"]));
            destination.DisableScreenSaverAdministrators = Safe(() => ToBoolean(source["ScreenSaverDisabledAdministrators"]));
            destination.DisableScreenSaverUsers = Safe(() => ToBoolean(source["ScreenSaverDisabledUsers"]));
            destination.ViewSessionAdministrators = Safe(() => ToBoolean(source["RDSViewWithoutPermissionAdministrators"]));
            destination.ViewSessionUsers = Safe(() => ToBoolean(source["RDSViewWithoutPermissionUsers"]));
            destination.ControlSessionAdministrators = Safe(() => ToBoolean(source["RDSControlWithoutPermissionAdministrators"]));
            destination.ControlSessionUsers = Safe(() => ToBoolean(source["RDSControlWithoutPermissionUsers"]));
            destination.DisableCmdAdministrators = Safe(() => ToBoolean(source["DisableCMDAdministrators"]));
            destination.DisableCmdUsers = Safe(() => ToBoolean(source["DisableCMDUsers"]));
            destination.RedirectDefaultPrinterAdministrators = Safe(() => ToBoolean(source["RedirectOnlyDefaultClientPrinterAdministrators"]));
            destination.RedirectDefaultPrinterUsers = Safe(() => ToBoolean(source["RedirectOnlyDefaultClientPrinterUsers"]));
            destination.DriveSpaceThreshold = Safe(() => ParseEnum<DriveSpaceThreshold>(source["DriveSpaceThresholdValue"]));

            return destination;
        }

        // To avoid default implementation from mapper
        [MapperIgnoreTarget("Item[]")]
        [MapperIgnoreTarget(nameof(UserSettings.Count))]
        [MapperIgnoreTarget(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreTarget(nameof(UserSettings.Keys))]
        [MapperIgnoreTarget(nameof(UserSettings.Values))]
        [MapperIgnoreTarget(nameof(UserSettings.ExtendedUserRepositoryCore))]
        [MapperIgnoreTarget(nameof(UserSettings.Properties))]
        private static partial void FillUserSettingsTypeCore(SettingsRdsPolicy source, UserSettings target);

        /// <summary>
        /// Writes the RDS policy under the same key strings ToSettingsRdsPolicy reads. A key
        /// renamed in one method must be renamed in the other, or that value no longer reaches its
        /// property on the way back.
        /// </summary>
        public static UserSettings? ToUserSettings(SettingsRdsPolicy? source)
        {
            static UserSettings Construct(SettingsRdsPolicy src)
            {
                // The keys are set one by one through the indexer on a new instance, which is
                // returned before the generated copy adds the other properties.
                var src2 = new UserSettings();
                // Enums are cast to int? before interpolation, so the numeric value is stored
                // rather than the member name: a member whose value is 5 is stored as "5". A null
                // value interpolates to an empty string.
                src2["LockScreenTimeoutValue"] = $"{(int?)src.LockScreenTimeout}";
                // Flags are interpolated, which gives "True" or "False" for a bool and an empty
                // string for a null value.
                src2["LockScreenTimeoutAdministrators"] = $"{src.LockScreenTimeoutAdministrators}";
                src2["LockScreenTimeoutUsers"] = $"{src.LockScreenTimeoutUsers}";
                src2["RemoveRunCommandAdministrators"] = $"{src.RemoveRunCommandAdministrators}";
                src2["RemoveRunCommandUsers"] = $"{src.RemoveRunCommandUsers}";
                // The key adds "Command" although the property name does not; this matches the
                // read in ToSettingsRdsPolicy.
                src2["RemovePowershellCommandAdministrators"] = $"{src.RemovePowershellAdministrators}";
                src2["RemovePowershellCommandUsers"] = $"{src.RemovePowershellUsers}";
                // The C drive setting is stored by its numeric enum value, the same way as the
                // lock screen timeout above.
                src2["HideCDriveValue"] = $"{(int?)src.HideCDrive}";
                src2["HideCDriveAdministrators"] = $"{src.HideCDriveAdministrators}";
                src2["HideCDriveUsers"] = $"{src.HideCDriveUsers}";
                src2["RemoveShutdownRestartAdministrators"] = $"{src.RemoveShutdownAdministrators}";
                src2["RemoveShutdownRestartUsers"] = $"{src.RemoveShutdownUsers}";
                src2["DisableTaskManagerAdministrators"] = $"{src.DisableTaskManagerAdministrators}";
                src2["DisableTaskManagerUsers"] = $"{src.DisableTaskManagerUsers}";
                src2["ChangingDesktopDisabledAdministrators"] = $"{src.ChangeDesktopAdministrators}";
                src2["ChangingDesktopDisabledUsers"] = $"{src.ChangeDesktopUsers}";
                src2["ScreenSaverDisabledAdministrators"] = $"{src.DisableScreenSaverAdministrators}";
                src2["ScreenSaverDisabledUsers"] = $"{src.DisableScreenSaverUsers}";
                src2["RDSViewWithoutPermissionAdministrators"] = $"{src.ViewSessionAdministrators}";
                src2["RDSViewWithoutPermissionUsers"] = $"{src.ViewSessionUsers}";
                src2["RDSControlWithoutPermissionAdministrators"] = $"{src.ControlSessionAdministrators}";
                src2["RDSControlWithoutPermissionUsers"] = $"{src.ControlSessionUsers}";
                src2["DisableCMDAdministrators"] = $"{src.DisableCmdAdministrators}";
                src2["DisableCMDUsers"] = $"{src.DisableCmdUsers}";
                src2["RedirectOnlyDefaultClientPrinterAdministrators"] = $"{src.RedirectDefaultPrinterAdministrators}";
                src2["RedirectOnlyDefaultClientPrinterUsers"] = $"{src.RedirectDefaultPrinterUsers}";
                // The drive space threshold is also stored by number, under the
                // "DriveSpaceThresholdValue" key the reader uses.
                src2["DriveSpaceThresholdValue"] = $"{(int?)src.DriveSpaceThreshold}";
                return src2;
            }

            // Null input returns null before any key is written.
            if (source == null) { return null; }

            var dest = Construct(source);

            // Runs after Construct, so the generated copy of the other properties lands on the
            // instance that already holds all 27 RDS keys.
            FillUserSettingsTypeCore(source, dest);

            return dest;
        }
    }
}
