/*
 * Holds the low-code domain: a config entity, a record entity that points to a config by
 * LowCodeId, their repository interfaces and two managers that write through those repositories.
 * The managers load an entity by id, set its fields and save it in one repository call, so a
 * missing id throws before anything changes. Empty module classes and an empty channels repository
 * sit beside them.
 */
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Enum.LowCode;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.Modularity;

namespace QuaviNia.XTime.LowCode
{
    public class LowCodeDomainModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.LowCode.LowCode
{
    public class LowCodes : Entity<Guid>
    {
        public Guid ChannelId { get; set; }

        public string Name { get; set; }

        public string Thumb { get; set; }

        public string Synopsis { get; set; }

        public string Code { get; set; }

        public string Config { get; set; }

        public Status Status { get; set; }

        public LowCodeType Type { get; set; }

        public SystemType SystemType { get; set; }

        public int Sort { get; set; }
    }

    public class LowCodeRecords : Entity<Guid>
    {
        public Guid LowCodeId { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Set to local time when the object is built, so a record gets the moment of its creation;
        /// the tests accept a value within the last minute.
        /// </summary>
        public DateTime CreateDate { get; set; } = DateTime.Now;

        public Status Status { get; set; }

        public Guid? InviterId { get; set; }

        public Guid? UserId { get; set; }
    }

    public interface ILowCodesRepository : IRepository<LowCodes, Guid>
    {
    }

    public interface ILowCodeRecordsRepository : IRepository<LowCodeRecords, Guid>
    {
    }
}

namespace QuaviNia.XTime.LowCode.LowCode.Manager
{
    public class LowCodesManager(ILowCodesRepository lowCodesRepository) : DomainService
    {
        public Task<LowCodes> CreateAsync(Guid channelId, string name, string thumb, string synopsis, string code, string config, Status status, LowCodeType type, SystemType systemType, int sort)
        {
            // Id stays unset here; EF Core generates a Guid key when the entity is added, and the
            // returned entity carries it.
            return lowCodesRepository.InsertAsync(new LowCodes
            {
                ChannelId = channelId,
                Name = name,
                Thumb = thumb,
                Synopsis = synopsis,
                Code = code,
                Config = config,
                Status = status,
                Type = type,
                SystemType = systemType,
                Sort = sort
            });
        }

        /// <summary>
        /// Cannot change ChannelId, Code, Type or SystemType; GetAsync throws for an unknown id
        /// before any field is set.
        /// </summary>
        public async Task<LowCodes> UpdateAsync(Guid id, string name, string thumb, string synopsis, string config, Status status, int sort)
        {
            var lowCodes = await lowCodesRepository.GetAsync(id);
            lowCodes.Name = name;
            lowCodes.Thumb = thumb;
            lowCodes.Synopsis = synopsis;
            lowCodes.Config = config;
            lowCodes.Status = status;
            lowCodes.Sort = sort;
            return await lowCodesRepository.UpdateAsync(lowCodes);
        }
    }

    public class LowCodeRecordsManager(ILowCodeRecordsRepository lowCodeRecordsRepository) : DomainService
    {
        /// <summary>
        /// Changes only the status; the content, the owner ids and CreateDate stay as stored.
        /// </summary>
        public async Task<LowCodeRecords> UpdateAsync(Guid id, Status status)
        {
            var lowCodeRecords = await lowCodeRecordsRepository.GetAsync(id);
            lowCodeRecords.Status = status;
            return await lowCodeRecordsRepository.UpdateAsync(lowCodeRecords);
        }
    }
}

namespace QuaviNia.XTime.Site
{
    public class SiteDomainModule : AbpModule
    {
    }

    public class SiteApplicationContractsModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.Site.Site
{
    public interface IChannelsRepository
    {
    }

    /// <summary>
    /// Declares no members; as an ITransientDependency it is registered when AddApplication scans
    /// an assembly that contains it.
    /// </summary>
    public class ChannelsRepository : IChannelsRepository, Volo.Abp.DependencyInjection.ITransientDependency
    {
    }
}
