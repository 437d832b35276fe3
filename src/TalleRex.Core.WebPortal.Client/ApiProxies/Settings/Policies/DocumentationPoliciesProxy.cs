/*
 * Sends documentation-policy reads and writes from the client as POST requests, one request per
 * call, each to a path formed from the fixed Route prefix plus an interface member name. Read
 * calls send only the user id as the body and return the response as the requested UI type. Save
 * calls wrap the user id and the model in an anonymous object, and the album update, add and
 * delete calls send such an object and return no value. Every member comes in a pair, the second
 * adding a cancellation token and timeout that go to Post unchanged. No state is kept here beyond
 * the constant route and what the base class receives from the injected HTTP client factory and
 * navigation manager.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies;

/// <summary>
/// Client-side implementation of IDocumentationPoliciesController: every member forwards to
/// ProxyBase.Post, so the interface and the server controller must keep the same method names,
/// since those names form the request paths.
/// </summary>
public class DocumentationPoliciesProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IDocumentationPoliciesController>(httpClientFactory, navigationManager),
        IDocumentationPoliciesController
{
    /// <summary>
    /// Trailing slash is required because each call appends the action name directly, giving paths
    /// such as "Settings/Policies/DocumentationPolicies/GetNotesPolicySettings".
    /// </summary>
    private const string Route = "Settings/Policies/DocumentationPolicies/";

    /// <summary>
    /// Reads use POST with the bare userId as the body rather than a GET with a query string, so
    /// the server action must accept the id from the request body.
    /// </summary>
    public async Task<NotesPolicyUi> GetNotesPolicySettings(int userId)
    {
        // nameof yields only the simple member name, so for userId 42 this posts the body 42 to
        // "Settings/Policies/DocumentationPolicies/GetNotesPolicySettings" and returns what Post
        // yields as NotesPolicyUi.
        return await Post<NotesPolicyUi>(Route + nameof(IDocumentationPoliciesController.GetNotesPolicySettings), userId);
    }

    /// <summary>
    /// The overloads with cancellationToken and timeout send the same request; both may be null, in
    /// which case the handling is whatever ProxyBase.Post does with null.
    /// </summary>
    public async Task<NotesPolicyUi> GetNotesPolicySettings(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Path and body match the overload above; only the token and timeout are added, so a
        // change to one overload's path or body has to be made in both to keep them reaching the
        // same action.
        return await Post<NotesPolicyUi>(Route + nameof(IDocumentationPoliciesController.GetNotesPolicySettings), userId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// The body is an anonymous object, so the serialized property names "UserId" and "policyModel"
    /// must match the parameter or property names the server binds; renaming the local parameter
    /// changes the payload.
    /// </summary>
    public async Task<NotesPolicyUi> SaveNotesPolicySettings(int userId, NotesPolicyUi policyModel) =>
        await Post<NotesPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveNotesPolicySettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Builds the same { UserId, policyModel } object as the two-argument save; changing a property
    /// name in one overload and not the other would send two different payloads to the same action.
    /// </summary>
    public async Task<NotesPolicyUi> SaveNotesPolicySettings(
        int userId,
        NotesPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<NotesPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveNotesPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);

    /// <summary>
    /// Password manager read follows the notes pattern, and the type argument given to Post sets
    /// the type the response is returned as.
    /// </summary>
    public async Task<PasswordManagerPolicyUi> GetPasswordManagerPolicySettings(int userId)
    {
        // The path segment comes from nameof on the interface, so renaming the interface method
        // moves the request path with it and the server action must follow.
        return await Post<PasswordManagerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetPasswordManagerPolicySettings),
            userId);
    }

    public async Task<PasswordManagerPolicyUi> GetPasswordManagerPolicySettings(int userId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same path and bare userId body as the overload above, with the token and timeout passed
        // through as they were received.
        return await Post<PasswordManagerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetPasswordManagerPolicySettings), userId, cancellationToken,
            timeout);
    }

    /// <summary>
    /// The body names the model "policyModel" because an anonymous object takes its member names
    /// from the variables it captures, not from their types.
    /// </summary>
    public async Task<PasswordManagerPolicyUi> SavePasswordManagerPolicySettings(int userId,
        PasswordManagerPolicyUi policyModel) =>
        await Post<PasswordManagerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SavePasswordManagerPolicySettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Mirrors the two-argument save above; keep the anonymous object's members identical in both.
    /// </summary>
    public async Task<PasswordManagerPolicyUi> SavePasswordManagerPolicySettings(
        int userId,
        PasswordManagerPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<PasswordManagerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SavePasswordManagerPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);

    public async Task<PhotosPolicyUi> GetPhotosPolicySettings(int userId)
    {
        // For userId 5 the request goes to
        // "Settings/Policies/DocumentationPolicies/GetPhotosPolicySettings" with 5 as the whole
        // body.
        return await Post<PhotosPolicyUi>(Route + nameof(IDocumentationPoliciesController.GetPhotosPolicySettings), userId);
    }

    public async Task<PhotosPolicyUi> GetPhotosPolicySettings(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<PhotosPolicyUi>(Route + nameof(IDocumentationPoliciesController.GetPhotosPolicySettings), userId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// Photos save uses the shared { UserId, policyModel } shape; the returned PhotosPolicyUi is
    /// whatever Post yields from the response.
    /// </summary>
    public async Task<PhotosPolicyUi> SavePhotosPolicySettings(int userId, PhotosPolicyUi policyModel) =>
        await Post<PhotosPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SavePhotosPolicySettings),
            new { UserId = userId, policyModel });

    public async Task<PhotosPolicyUi> SavePhotosPolicySettings(
        int userId,
        PhotosPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<PhotosPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SavePhotosPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);

    /// <summary>
    /// The result is nullable, so callers must handle a null array as well as an empty one.
    /// </summary>
    public async Task<SystemAlbumPolicyUi[]?> GetSystemAlbums(int userId)
    {
        // The path segment is "GetSystemAlbums", without the "PolicySettings" suffix of the other
        // reads, so the album calls form their own set of actions under the same route.
        return await Post<SystemAlbumPolicyUi[]?>(Route + nameof(IDocumentationPoliciesController.GetSystemAlbums), userId);
    }

    public async Task<SystemAlbumPolicyUi[]?> GetSystemAlbums(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Same request as the album read above; the nullable array type argument is kept here too,
        // so a null result reaches the caller unchanged.
        return await Post<SystemAlbumPolicyUi[]?>(Route + nameof(IDocumentationPoliciesController.GetSystemAlbums), userId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// Untyped Post returns no body; any result from the server is discarded.
    /// </summary>
    public async Task UpdateSystemAlbum(int userId, SystemAlbumPolicyUi value)
    {
        // Here the payload property is named "value", taken from the parameter name, unlike the
        // "policyModel" used by the save methods.
        await Post(Route + nameof(IDocumentationPoliciesController.UpdateSystemAlbum), new { UserId = userId, value });
    }

    public async Task UpdateSystemAlbum(int userId, SystemAlbumPolicyUi value, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Untyped Post is awaited only for completion; the body is the same { UserId, value } as
        // the shorter overload, with the token and timeout added.
        await Post(Route + nameof(IDocumentationPoliciesController.UpdateSystemAlbum), new { UserId = userId, value },
            cancellationToken,
            timeout);
    }

    public async Task AddSystemAlbum(int userId, SystemAlbumPolicyUi value)
    {
        // Add and update send the same { UserId, value } shape, so only the last path segment,
        // AddSystemAlbum versus UpdateSystemAlbum, tells the server which operation to run.
        await Post(Route + nameof(IDocumentationPoliciesController.AddSystemAlbum), new { UserId = userId, value });
    }

    public async Task AddSystemAlbum(int userId, SystemAlbumPolicyUi value, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Cancellable form of the add; it must keep the same path and body as the overload above.
        await Post(Route + nameof(IDocumentationPoliciesController.AddSystemAlbum), new { UserId = userId, value },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Albums are removed by a string key rather than by the whole SystemAlbumPolicyUi; the body
    /// carries "UserId" and "key".
    /// </summary>
    public async Task DeleteSystemAlbum(int userId, string key)
    {
        // For userId 3 and key "archive" the body is { UserId = 3, key = "archive" }; no check is
        // made on key here, so a null or empty key goes to Post as it is.
        await Post(Route + nameof(IDocumentationPoliciesController.DeleteSystemAlbum), new { UserId = userId, key });
    }

    public async Task DeleteSystemAlbum(int userId, string key, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Same path and { UserId, key } body as the delete above, with the token and timeout
        // forwarded.
        await Post(Route + nameof(IDocumentationPoliciesController.DeleteSystemAlbum), new { UserId = userId, key },
            cancellationToken,
            timeout);
    }

    public async Task<AuthorizerPolicyUi> GetAuthorizerPolicySettings(int userId)
    {
        // Authorizer policy read posts the bare user id to the GetAuthorizerPolicySettings segment
        // and returns an AuthorizerPolicyUi.
        return await Post<AuthorizerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetAuthorizerPolicySettings), userId);
    }

    public async Task<AuthorizerPolicyUi> GetAuthorizerPolicySettings(int userId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Mirrors the read above, adding only the token and timeout.
        return await Post<AuthorizerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetAuthorizerPolicySettings), userId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// syncTeamOwners travels as a third property of the same anonymous body, so the server must
    /// bind it alongside UserId and policyModel.
    /// </summary>
    public async Task<AuthorizerPolicyUi> SaveAuthorizerPolicySettings(int userId, AuthorizerPolicyUi policyModel,
        bool syncTeamOwners) =>
        await Post<AuthorizerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAuthorizerPolicySettings),
            new { UserId = userId, policyModel, syncTeamOwners });

    /// <summary>
    /// syncTeamOwners is a non-nullable bool, so the body always carries it, with false sent as an
    /// explicit value rather than left out.
    /// </summary>
    public async Task<AuthorizerPolicyUi> SaveAuthorizerPolicySettings(
        int userId,
        AuthorizerPolicyUi policyModel,
        bool syncTeamOwners,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<AuthorizerPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAuthorizerPolicySettings),
            new { UserId = userId, policyModel, syncTeamOwners }, cancellationToken, timeout);

    /// <summary>
    /// Authorizer settings (DocAuthorizerSettingsUi) are a separate endpoint from the authorizer
    /// policy (AuthorizerPolicyUi); saving one does not send the other.
    /// </summary>
    public async Task<DocAuthorizerSettingsUi> GetAuthorizerSettings(int userId)
    {
        // GetAuthorizerSettings differs from GetAuthorizerPolicySettings only by the missing
        // "Policy"; both nameof targets exist on the same interface, so pointing at the wrong one
        // still compiles, and the pairing of type argument and member name must be checked by eye.
        return await Post<DocAuthorizerSettingsUi>(
            Route + nameof(IDocumentationPoliciesController.GetAuthorizerSettings), userId);
    }

    public async Task<DocAuthorizerSettingsUi> GetAuthorizerSettings(int userId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same path and body as the settings read above, with the token and timeout forwarded.
        return await Post<DocAuthorizerSettingsUi>(
            Route + nameof(IDocumentationPoliciesController.GetAuthorizerSettings), userId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// The parameter is named policyModel although its type is DocAuthorizerSettingsUi, which keeps
    /// the body property name the same as in the policy saves.
    /// </summary>
    public async Task<DocAuthorizerSettingsUi> SaveAuthorizerSettings(int userId,
        DocAuthorizerSettingsUi policyModel) =>
        await Post<DocAuthorizerSettingsUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAuthorizerSettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Must send the same { UserId, policyModel } body as the two-argument settings save.
    /// </summary>
    public async Task<DocAuthorizerSettingsUi> SaveAuthorizerSettings(
        int userId,
        DocAuthorizerSettingsUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<DocAuthorizerSettingsUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAuthorizerSettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);


    public async Task<AssetsPolicyUi> GetAssetsPolicySettings(int userId)
    {
        // Assets read: bare user id to the GetAssetsPolicySettings segment, result returned as
        // AssetsPolicyUi.
        return await Post<AssetsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetAssetsPolicySettings), userId);
    }

    public async Task<AssetsPolicyUi> GetAssetsPolicySettings(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Same request as the assets read above, with the token and timeout handed to Post.
        return await Post<AssetsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetAssetsPolicySettings), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Assets save uses the shared { UserId, policyModel } body; only the path segment and type
    /// argument differ from the other saves.
    /// </summary>
    public async Task<AssetsPolicyUi> SaveAssetsPolicySettings(int userId, AssetsPolicyUi policyModel) =>
        await Post<AssetsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAssetsPolicySettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Keep the body identical to the two-argument assets save so both reach the action with the
    /// same payload.
    /// </summary>
    public async Task<AssetsPolicyUi> SaveAssetsPolicySettings(
        int userId,
        AssetsPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<AssetsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAssetsPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);


    public async Task<DocumentsPolicyUi> GetDocumentsPolicySettings(int userId)
    {
        // Documents read posts the user id to GetDocumentsPolicySettings and returns a
        // DocumentsPolicyUi.
        return await Post<DocumentsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetDocumentsPolicySettings), userId);
    }

    public async Task<DocumentsPolicyUi> GetDocumentsPolicySettings(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Mirrors the documents read above, adding the token and timeout.
        return await Post<DocumentsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetDocumentsPolicySettings), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Documents save follows the shared pattern; the type argument must stay DocumentsPolicyUi to
    /// match the interface's return type.
    /// </summary>
    public async Task<DocumentsPolicyUi> SaveDocumentsPolicySettings(int userId, DocumentsPolicyUi policyModel) =>
        await Post<DocumentsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveDocumentsPolicySettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Same path and body as the documents save above.
    /// </summary>
    public async Task<DocumentsPolicyUi> SaveDocumentsPolicySettings(
        int userId,
        DocumentsPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<DocumentsPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveDocumentsPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);


    public async Task<DocumentIndexingPolicyUi> GetDocumentIndexingPolicySettings(int userId)
    {
        // nameof resolves to "GetDocumentIndexingPolicySettings", giving
        // "Settings/Policies/DocumentationPolicies/GetDocumentIndexingPolicySettings" as the path.
        return await Post<DocumentIndexingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetDocumentIndexingPolicySettings), userId);
    }

    public async Task<DocumentIndexingPolicyUi> GetDocumentIndexingPolicySettings(int userId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same request as the indexing read above, plus the token and timeout.
        return await Post<DocumentIndexingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetDocumentIndexingPolicySettings), userId, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Indexing save sends { UserId, policyModel } to the SaveDocumentIndexingPolicySettings
    /// segment.
    /// </summary>
    public async Task<DocumentIndexingPolicyUi> SaveDocumentIndexingPolicySettings(int userId,
        DocumentIndexingPolicyUi policyModel) =>
        await Post<DocumentIndexingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveDocumentIndexingPolicySettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Must match the body of the two-argument indexing save above.
    /// </summary>
    public async Task<DocumentIndexingPolicyUi> SaveDocumentIndexingPolicySettings(
        int userId,
        DocumentIndexingPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<DocumentIndexingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveDocumentIndexingPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);
    

    public async Task<AiReportingPolicyUi> GetAiReportingPolicySettings(int userId)
    {
        // AI reporting read posts the bare user id to GetAiReportingPolicySettings and returns an
        // AiReportingPolicyUi.
        return await Post<AiReportingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetAiReportingPolicySettings), userId);
    }

    public async Task<AiReportingPolicyUi> GetAiReportingPolicySettings(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Mirrors the AI reporting read above, forwarding the token and timeout.
        return await Post<AiReportingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.GetAiReportingPolicySettings), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same pattern as the other save methods: returns the model as the server sends it back, so
    /// callers should use the returned value rather than the one they passed in.
    /// </summary>
    public async Task<AiReportingPolicyUi> SaveAiReportingPolicySettings(int userId, AiReportingPolicyUi policyModel)
        => await Post<AiReportingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAiReportingPolicySettings),
            new { UserId = userId, policyModel });

    /// <summary>
    /// Same path and body as the AI reporting save above; the token and timeout are nullable and
    /// passed to Post even when null.
    /// </summary>
    public async Task<AiReportingPolicyUi> SaveAiReportingPolicySettings(int userId, AiReportingPolicyUi policyModel,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AiReportingPolicyUi>(
            Route + nameof(IDocumentationPoliciesController.SaveAiReportingPolicySettings),
            new { UserId = userId, policyModel }, cancellationToken, timeout);
}
