using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.AgentModels
{
    /// <summary>
    /// The AI models of a user, their endpoints kept as JSON in AgentModelEndpointsData with each API key encrypted.
    /// One model of a type is the default and one the default embedding model; an endpoint sent with
    /// UseExistingApiKey keeps the key stored for the same endpoint id.
    /// </summary>
    public class AgentModelsController : IAgentModelsController
    {
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public AgentModelsController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public async Task<AgentModelSettingsExt> AddAgentModel(int userId, AgentModelSettingsExt agentModel)
        {
            ArgumentNullException.ThrowIfNull(agentModel);
            _security.CheckUserAccess(_db, userId);
            Validate(agentModel);
            var entity = new AgentModelsEntity { UserID = userId };
            Apply(entity, agentModel, []);
            // The first model of a type becomes its default, so the bots always find one.
            if (!_db.AgentModels.Any(m => m.UserID == userId && m.Type == (int)agentModel.Type))
                entity.IsDefault = true;
            _db.AgentModels.Add(entity);
            await _db.SaveChangesAsync();
            if (entity.IsDefault || entity.IsDefaultEmbedding)
                await ClearOtherDefaults(entity);
            return ToModel(entity, withSecrets: false);
        }

        public async Task DeleteAgentModel(int userId, int agentModelId)
        {
            var entity = Load(userId, agentModelId);
            _db.AgentModels.Remove(entity);
            await _db.SaveChangesAsync();
            if (entity.IsDefault)
            {
                var next = _db.AgentModels.Where(m => m.UserID == userId && m.Type == entity.Type).OrderBy(m => m.AgentModelId).FirstOrDefault();
                if (next != null)
                {
                    next.IsDefault = true;
                    await _db.SaveChangesAsync();
                }
            }
        }

        public Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId)
            => Task.FromResult(ToModel(Load(userId, agentModelId), withSecrets: false));

        public Task<List<AgentModelSettingsExt>> GetAgentModels(int userId, AgentModelType? modelType)
            => Task.FromResult(List(userId, modelType, withSecrets: false));

        public Task<List<AgentModelSettingsExt>> GetAgentModelsWithSecrets(int userId, AgentModelType? modelType)
            => Task.FromResult(List(userId, modelType, withSecrets: true));

        public async Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel)
        {
            ArgumentNullException.ThrowIfNull(agentModel);
            var entity = Load(userId, agentModel.Id);
            Validate(agentModel);
            Apply(entity, agentModel, Endpoints(entity));
            await _db.SaveChangesAsync();
            if (entity.IsDefault || entity.IsDefaultEmbedding)
                await ClearOtherDefaults(entity);
        }

        public async Task SetAgentModelAsDefault(int userId, AgentModelSettings agentModel)
        {
            ArgumentNullException.ThrowIfNull(agentModel);
            var entity = Load(userId, agentModel.Id);
            entity.IsDefault = entity.IsDefault || agentModel.IsDefault || !agentModel.IsDefaultEmbedding;
            entity.IsDefaultEmbedding = agentModel.IsDefaultEmbedding || entity.IsDefaultEmbedding;
            await _db.SaveChangesAsync();
            await ClearOtherDefaults(entity);
        }

        private List<AgentModelSettingsExt> List(int userId, AgentModelType? modelType, bool withSecrets)
        {
            _security.CheckUserAccess(_db, userId);
            var query = _db.AgentModels.AsNoTracking().Where(m => m.UserID == userId);
            if (modelType != null)
                query = query.Where(m => m.Type == (int)modelType.Value);
            return query.OrderByDescending(m => m.IsDefault).ThenBy(m => m.Name).ToList().Select(m => ToModel(m, withSecrets)).ToList();
        }

        private AgentModelsEntity Load(int userId, int agentModelId)
        {
            _security.CheckUserAccess(_db, userId);
            return _db.AgentModels.FirstOrDefault(m => m.AgentModelId == agentModelId && m.UserID == userId)
                ?? throw new ArgumentException($"AI model {agentModelId} does not exist for user {userId}.");
        }

        private static void Validate(AgentModelSettingsExt model)
        {
            if (string.IsNullOrWhiteSpace(model.Name))
                throw new ArgumentException("The model needs a name.");
            if (model.AgentModelEndpoints == null || model.AgentModelEndpoints.Length == 0)
                throw new ArgumentException("The model needs at least one endpoint.");
        }

        private static void Apply(AgentModelsEntity entity, AgentModelSettingsExt model, AgentModelEndpoint[] stored)
        {
            entity.Name = model.Name!.Trim();
            entity.Description = model.Description;
            entity.Type = (int)model.Type;
            entity.IsReasoning = model.IsReasoning;
            entity.IsDefault = model.IsDefault || entity.IsDefault;
            entity.IsDefaultEmbedding = model.IsDefaultEmbedding;
            var endpoints = model.AgentModelEndpoints.Select(e =>
            {
                var id = e.Id == Guid.Empty ? Guid.NewGuid() : e.Id;
                var key = e.UseExistingApiKey || string.IsNullOrEmpty(e.ApiKey)
                    ? stored.FirstOrDefault(s => s.Id == id)?.ApiKey
                    : CryptoUtils.EncryptForAgent(e.ApiKey.Trim());
                return new AgentModelEndpoint { Id = id, ApiUrl = e.ApiUrl?.Trim(), DeployemntName = e.DeployemntName?.Trim(), ApiKey = key };
            }).ToArray();
            entity.AgentModelEndpointsData = JsonSerializer.Serialize(endpoints);
        }

        /// <summary>The stored endpoints, their keys still encrypted.</summary>
        private static AgentModelEndpoint[] Endpoints(AgentModelsEntity entity)
        {
            if (string.IsNullOrWhiteSpace(entity.AgentModelEndpointsData))
                return [];
            try
            {
                return JsonSerializer.Deserialize<AgentModelEndpoint[]>(entity.AgentModelEndpointsData) ?? [];
            }
            catch (JsonException)
            {
                return [];
            }
        }

        private static AgentModelSettingsExt ToModel(AgentModelsEntity entity, bool withSecrets) => new()
        {
            Id = entity.AgentModelId,
            Name = entity.Name,
            Description = entity.Description,
            Type = (AgentModelType)entity.Type,
            IsReasoning = entity.IsReasoning,
            IsDefault = entity.IsDefault,
            IsDefaultEmbedding = entity.IsDefaultEmbedding,
            AgentModelEndpoints = Endpoints(entity).Select(e => new AgentModelEndpoint
            {
                Id = e.Id,
                ApiUrl = e.ApiUrl,
                DeployemntName = e.DeployemntName,
                UseExistingApiKey = !string.IsNullOrEmpty(e.ApiKey),
                ApiKey = withSecrets ? Decrypt(e.ApiKey) : null
            }).ToArray()
        };

        private static string Decrypt(string value)
        {
            try
            {
                return CryptoUtils.DecryptForAgent(value);
            }
            catch (Exception ex) when (ex is CryptographicException or FormatException)
            {
                // A key stored under another installation's key cannot be read back; the model must be given it again.
                return null;
            }
        }

        /// <summary>Only one default (and one default embedding) model per user and type.</summary>
        private async Task ClearOtherDefaults(AgentModelsEntity entity)
        {
            var others = _db.AgentModels.Where(m => m.UserID == entity.UserID && m.Type == entity.Type && m.AgentModelId != entity.AgentModelId).ToList();
            foreach (var other in others)
            {
                if (entity.IsDefault)
                    other.IsDefault = false;
                if (entity.IsDefaultEmbedding)
                    other.IsDefaultEmbedding = false;
            }
            await _db.SaveChangesAsync();
        }
    }
}
