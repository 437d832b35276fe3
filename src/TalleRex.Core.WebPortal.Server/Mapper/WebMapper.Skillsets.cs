/*
 * Converts skillset, certification, skill-assignment, update-request and self-assessment objects
 * between the server-side EnterpriseServer types and the web portal UI types, using Mapperly to
 * generate the bodies of the partial methods at compile time. Attributes steer the generator:
 * MapProperty pairs the UI Id with the entity's own key, and MapperIgnoreSource/MapperIgnoreTarget
 * leave named members out, so those members keep their type default on the new object. Where
 * levels and sources use different enum types on each side, a private generated Core method copies
 * the rest and a hand-written public wrapper then sets those members by numeric cast. Settings
 * stored as strings in UserSettings are parsed by hand into the policy DTO.
 */
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.Users;
#nullable enable

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region Skillset
    /// <summary>
    /// Renames the key on the way out, so the source's SkillsetDefinitionId lands in the UI
    /// object's Id; other members are matched by name.
    /// </summary>
    [MapProperty(nameof(SkillsetDefinitionExt.SkillsetDefinitionId), nameof(SkillsetDefinitionSettingsUiExt.Id))]
    public static partial SkillsetDefinitionSettingsUiExt? ToSkillsetDefinitionSettingsUiExt(SkillsetDefinitionExt? source);


    /// <summary>
    /// Reverse of the mapping above, so an Id edited in the UI becomes SkillsetDefinitionId; the
    /// two attributes must change together if either key is renamed.
    /// </summary>
    [MapProperty(nameof(SkillsetDefinitionSettingsUiExt.Id), nameof(SkillsetDefinitionExt.SkillsetDefinitionId))]
    public static partial SkillsetDefinitionExt? ToSkillsetDefinitionExt(SkillsetDefinitionSettingsUiExt? source);

    /// <summary>
    /// Same key pairing for the lighter definition type, kept separate so each pair of types has
    /// its own generated mapping.
    /// </summary>
    [MapProperty(nameof(SkillsetDefinitionLite.SkillsetDefinitionId), nameof(SkillsetDefinitionSettingsUi.Id))]
    public static partial SkillsetDefinitionSettingsUi? ToSkillsetDefinitionSettingsUi(SkillsetDefinitionLite? source);

    [MapProperty(nameof(SkillsetDefinitionSettingsUi.Id), nameof(SkillsetDefinitionLite.SkillsetDefinitionId))]
    public static partial SkillsetDefinitionLite? ToSkillsetDefinitionLite(SkillsetDefinitionSettingsUi? source);

    /// <summary>
    /// Version is not copied to the UI model, and ToUserSkills below leaves it at its default, so a
    /// round trip through the UI does not carry Version.
    /// </summary>
    [MapperIgnoreSource(nameof(UserSkills.Version))]
    public static partial UserSkillsModel? ToUserSkillsModel(UserSkills? source);

    [MapperIgnoreTarget(nameof(UserSkills.Version))]
    public static partial UserSkills? ToUserSkills(UserSkillsModel? source);

    /// <summary>
    /// Copies everything except Level and Source, which are excluded on both sides so the generator
    /// does not convert between the server and UI enum types itself.
    /// </summary>
    [MapperIgnoreTarget(nameof(UserSkillAssignmentUi.Source))]
    [MapperIgnoreTarget(nameof(UserSkillAssignmentUi.Level))]
    [MapperIgnoreSource(nameof(UserSkillAssignment.Source))]
    [MapperIgnoreSource(nameof(UserSkillAssignment.Level))]
    private static partial UserSkillAssignmentUi? ToUserSkillAssignmentUiCore(UserSkillAssignment? source);

    [MapperIgnoreSource(nameof(UserSkillAssignment.SkillsetName))]
    [MapperIgnoreSource(nameof(UserSkillAssignment.CertificationName))]
    [MapperIgnoreSource(nameof(UserSkillAssignment.Source))]
    [MapperIgnoreSource(nameof(UserSkillAssignment.Level))]
    public static UserSkillAssignmentUi? ToUserSkillAssignmentUi(UserSkillAssignment? source)
    {
        // The generated code returns null for a null source, so after this early return source is
        // known to be non-null, which is what makes the source! dereferences in the lambdas below
        // valid.
        UserSkillAssignmentUi? result = ToUserSkillAssignmentUiCore(source);
        if (result is null) return result;
        // An explicit enum cast converts by underlying number, not by member name: a server level
        // with value 2 becomes whichever SkillLevelUi member has value 2, so the two enums must
        // keep matching numbers.
        result.Level = (global::TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.SkillLevelUi)(Safe(() => source!.Level));
        result.Source = (global::TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.SkillSourceTypeUi)(Safe(() => source!.Source));
        return result;
    }


    [MapperIgnoreSource(nameof(UserSkillAssignmentUi.Level))]
    [MapperIgnoreSource(nameof(UserSkillAssignmentUi.Source))]
    [MapperIgnoreTarget(nameof(UserSkillAssignment.Source))]
    [MapperIgnoreTarget(nameof(UserSkillAssignment.Level))]
    private static partial UserSkillAssignment? ToUserSkillAssignmentCore(UserSkillAssignmentUi? source);

    [MapperIgnoreSource(nameof(UserSkillAssignmentUi.Level))]
    [MapperIgnoreSource(nameof(UserSkillAssignmentUi.Source))]
    [MapperIgnoreTarget(nameof(UserSkillAssignment.Source))]
    [MapperIgnoreTarget(nameof(UserSkillAssignment.Level))]
    [MapperIgnoreTarget(nameof(UserSkillAssignment.SkillsetName))]
    [MapperIgnoreTarget(nameof(UserSkillAssignment.CertificationName))]
    public static UserSkillAssignment? ToUserSkillAssignment(UserSkillAssignmentUi? source)
    {
        // Same null guard as in the UI direction; the casts below turn SkillLevelUi and
        // SkillSourceTypeUi back into the server enums by value.
        UserSkillAssignment? result = ToUserSkillAssignmentCore(source);
        if (result is null) return result;
        result.Level = (global::TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillLevel)(Safe(() => source!.Level));
        result.Source = (global::TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillSourceType)(Safe(() => source!.Source));
        return result;
    }



    /// <summary>
    /// The audit dates, deletion time, ordering, proof and self-declaration flags and external id
    /// stay server-side and are not copied to CertificationUi.
    /// </summary>
    [MapProperty(nameof(Certification.CertificationId), nameof(CertificationUi.Id))]
    [MapperIgnoreSource(nameof(Certification.DateCreatedUtc))]
    [MapperIgnoreSource(nameof(Certification.DateModifiedUtc))]
    [MapperIgnoreSource(nameof(Certification.DeleteOnUtc))]
    [MapperIgnoreSource(nameof(Certification.Ordinal))]
    [MapperIgnoreSource(nameof(Certification.ProofRequired))]
    [MapperIgnoreSource(nameof(Certification.ExternalEntityId))]
    [MapperIgnoreSource(nameof(Certification.AllowSelfDeclaration))]
    public static partial CertificationUi? ToCertificationUi(Certification? source);

    /// <summary>
    /// Because the same members are ignored as targets, a Certification built from the UI holds
    /// type defaults for them, not the stored values, so the result alone does not describe a
    /// complete certification.
    /// </summary>
    [MapProperty(nameof(CertificationUi.Id), nameof(Certification.CertificationId))]
    [MapperIgnoreTarget(nameof(Certification.DateCreatedUtc))]
    [MapperIgnoreTarget(nameof(Certification.DateModifiedUtc))]
    [MapperIgnoreTarget(nameof(Certification.DeleteOnUtc))]
    [MapperIgnoreTarget(nameof(Certification.Ordinal))]
    [MapperIgnoreTarget(nameof(Certification.ProofRequired))]
    [MapperIgnoreTarget(nameof(Certification.ExternalEntityId))]
    [MapperIgnoreTarget(nameof(Certification.AllowSelfDeclaration))]
    public static partial Certification? ToCertification(CertificationUi? source);

    /// <summary>
    /// Excludes GrantedSkillLevel on both sides so the wrapper below can convert it between the two
    /// enum types.
    /// </summary>
    [MapperIgnoreTarget(nameof(CertificationSkillsetAssignmentUi.GrantedSkillLevel))]
    [MapperIgnoreSource(nameof(CertificationSkillsetAssignment.GrantedSkillLevel))]
    private static partial CertificationSkillsetAssignmentUi? ToCertificationSkillsetAssignmentUiCore(CertificationSkillsetAssignment? source);

    [MapperIgnoreSource(nameof(CertificationSkillsetAssignment.SkillsetName))]
    [MapperIgnoreSource(nameof(CertificationSkillsetAssignment.GrantedSkillLevel))]
    public static CertificationSkillsetAssignmentUi? ToCertificationSkillsetAssignmentUi(CertificationSkillsetAssignment? source)
    {
        // Null guard as in the other wrappers; GrantedSkillLevel is then cast by numeric value
        // into SkillLevelUi.
        CertificationSkillsetAssignmentUi? result = ToCertificationSkillsetAssignmentUiCore(source);
        if (result is null) return result;
        result.GrantedSkillLevel = (global::TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions.SkillLevelUi)(Safe(() => source!.GrantedSkillLevel));
        return result;
    }


    [MapperIgnoreSource(nameof(CertificationSkillsetAssignmentUi.GrantedSkillLevel))]
    [MapperIgnoreTarget(nameof(CertificationSkillsetAssignment.GrantedSkillLevel))]
    private static partial CertificationSkillsetAssignment? ToCertificationSkillsetAssignmentCore(CertificationSkillsetAssignmentUi? source);

    [MapperIgnoreSource(nameof(CertificationSkillsetAssignmentUi.GrantedSkillLevel))]
    [MapperIgnoreTarget(nameof(CertificationSkillsetAssignment.SkillsetName))]
    [MapperIgnoreTarget(nameof(CertificationSkillsetAssignment.GrantedSkillLevel))]
    public static CertificationSkillsetAssignment? ToCertificationSkillsetAssignment(CertificationSkillsetAssignmentUi? source)
    {
        // Null guard keeps source! valid; the UI level is cast back to SkillLevel by number.
        CertificationSkillsetAssignment? result = ToCertificationSkillsetAssignmentCore(source);
        if (result is null) return result;
        result.GrantedSkillLevel = (global::TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillLevel)(Safe(() => source!.GrantedSkillLevel));
        return result;
    }


    /// <summary>
    /// Only the remaining members reach the UI: creation and modification dates, granted level,
    /// earn and expiration data, proof, review status and the expiration-override fields are all
    /// excluded.
    /// </summary>
    [MapperIgnoreSource(nameof(UserCertificationAssignment.DateCreatedUtc))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.DateModifiedUtc))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.GrantedSkillLevel))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.DeletedWithPeerId))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.EarnedDate))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.DurabilityTierDays))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ExpirationDate))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.IsSelfEarned))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ProofType))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ProofReference))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ReviewStatus))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ExpirationOverrideDate))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ExpirationOverrideBy))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ExpirationOverrideReason))]
    [MapperIgnoreSource(nameof(UserCertificationAssignment.ExpirationOverrideDateUtc))]
    public static partial UserCertificationAssignmentUi? ToUserCertificationAssignmentUi(UserCertificationAssignment? source);

    /// <summary>
    /// Mirror of the list above as targets, so an assignment built from the UI holds defaults for
    /// all of them; the 15 entries on each side must be kept identical when a field is added.
    /// </summary>
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.DateCreatedUtc))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.DateModifiedUtc))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.GrantedSkillLevel))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.DeletedWithPeerId))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.EarnedDate))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.DurabilityTierDays))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ExpirationDate))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.IsSelfEarned))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ProofType))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ProofReference))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ReviewStatus))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ExpirationOverrideDate))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ExpirationOverrideBy))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ExpirationOverrideReason))]
    [MapperIgnoreTarget(nameof(UserCertificationAssignment.ExpirationOverrideDateUtc))]
    public static partial UserCertificationAssignment? ToUserCertificationAssignment(UserCertificationAssignmentUi? source);

    /// <summary>
    /// Carries no attributes, so members are paired purely by name in both directions.
    /// </summary>
    public static partial SkillsetUpdateRequestSkillUi? ToSkillsetUpdateRequestSkillUi(SkillsetUpdateRequestSkill? source);

    public static partial SkillsetUpdateRequestSkill? ToSkillsetUpdateRequestSkill(SkillsetUpdateRequestSkillUi? source);

    [MapperIgnoreSource(nameof(SkillsetUpdateRequest.DateCreatedUtc))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequest.DateModifiedUtc))]
    public static partial SkillsetUpdateRequestUi? ToSkillsetUpdateRequestUi(SkillsetUpdateRequest? source);

    /// <summary>
    /// PeerBriefing is excluded as a target, so it stays at its default in a server request built
    /// from a UI request.
    /// </summary>
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DateCreatedUtc))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DateModifiedUtc))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.PeerBriefing))]
    public static partial SkillsetUpdateRequest? ToSkillsetUpdateRequest(SkillsetUpdateRequestUi? source);


    /// <summary>
    /// Builds a fresh request from a submission: the proof-upload details, attestations and
    /// requested expiration on the submit DTO are not copied, and identity, peer contact, status,
    /// decision and date members are left at their defaults. The compiler picks this overload or
    /// the one above from the static type of the argument.
    /// </summary>
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofUploadToken))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofUploadOriginalFileName))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofUploadContentType))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofUploadSizeBytes))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofUploadSha256Hash))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofValidityAttestation))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.RequestedExpirationDateUtc))]
    [MapperIgnoreSource(nameof(SkillsetUpdateRequestSubmitUi.ProofAttestation))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.Id))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.PeerName))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.PeerEmail))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.Status))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DateCreatedUtc))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DateModifiedUtc))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DecidedByPeerId))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DecidedByName))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DecisionDateUtc))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.DecisionComment))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.CreatedDateUtc))]
    [MapperIgnoreTarget(nameof(SkillsetUpdateRequest.PeerBriefing))]
    public static partial SkillsetUpdateRequest? ToSkillsetUpdateRequest(SkillsetUpdateRequestSubmitUi? source);

    /// <summary>
    /// Version is kept off the UI model.
    /// </summary>
    [MapperIgnoreSource(nameof(SkillsetSelfAssessment.Version))]
    public static partial SkillsetSelfAssessmentUi? ToSkillsetSelfAssessmentUi(SkillsetSelfAssessment? source);


    /// <summary>
    /// TrackingStartedDateUtc is not copied; Dto.Users resolves relative to the enclosing
    /// TalleRex.Core.WebPortal namespace.
    /// </summary>
    [MapperIgnoreSource(nameof(PeerSelfAssessmentStatus.TrackingStartedDateUtc))]
    public static partial Dto.Users.PeerSelfAssessmentStatusUi? ToPeerSelfAssessmentStatusUi(PeerSelfAssessmentStatus? source);


    /// <summary>
    /// Generates the plain copy from UserSettings; the authorizer list and reassessment window are
    /// excluded because the wrapper below parses them from string settings.
    /// </summary>
    [MapperIgnoreTarget(nameof(SkillsetUpdatePolicyUi.SkillsetUpdateAuthorizerPeer))]
    [MapperIgnoreTarget(nameof(SkillsetUpdatePolicyUi.ReassessmentWindowDays))]
    private static partial SkillsetUpdatePolicyUi? ToSkillsetUpdatePolicyUiCore(UserSettings? source);

    public static SkillsetUpdatePolicyUi? ToSkillsetUpdatePolicyUi(UserSettings? source)
    {
        // A null result means a null source, so returning here keeps the source! uses below valid.
        SkillsetUpdatePolicyUi? result = ToSkillsetUpdatePolicyUiCore(source);
        if (result is null) return result;
        result.SkillsetUpdateAuthorizerPeer = Eval(() =>
        {
            // A missing setting becomes an empty string, which splits into no entries and yields
            // an empty array, not null.
            string rawIds = source![UserSettings.SKILLSET_UPDATE_AUTHORIZER_PEER] ?? "";
            // Example: " 4, ,12," gives [4, 12] because pieces are trimmed and empty ones dropped;
            // a piece such as "x4" makes Convert.ToInt32 throw FormatException, and one beyond the
            // Int32 range throws OverflowException, inside the Eval call.
            return rawIds.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => Convert.ToInt32(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        });
        // Unlike the authorizer list, a rejected value here yields null.
        result.ReassessmentWindowDays = Safe(() =>
        {
            // an unparseable or non-positive value is treated as unset
            const System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
            // NumberStyles.Integer allows only surrounding whitespace and a leading sign, so " 30
            // " gives 30, "-5" parses but fails the window > 0 test, and "1,000" does not parse;
            // for a missing setting TryParse receives null and returns false.
            return int.TryParse(source![UserSettings.SKILLSET_UPDATE_REASSESSMENT_WINDOW_DAYS], style, System.Globalization.CultureInfo.InvariantCulture, out int window) && window > 0 ? window : (int?)null;
        });
        return result;
    }


    /// <summary>
    /// Writes the policy DTO's plain members into an existing UserSettings; the two parsed members
    /// are skipped, so this method never writes the authorizer or window settings, and Default =
    /// false stops Mapperly from picking it when another generated mapping needs this conversion.
    /// </summary>
    [MapperIgnoreSource(nameof(SkillsetUpdatePolicyUi.SkillsetUpdateAuthorizerPeer))]
    [MapperIgnoreSource(nameof(SkillsetUpdatePolicyUi.ReassessmentWindowDays))]
    [UserMapping(Default = false)]
    private static partial void FillUserSettingsTypeCore(SkillsetUpdatePolicyUi? source, UserSettings target);


    #endregion Skillset
}
