/*
 * Exposes the standard create, read, list, update and delete operations for low-code test records
 * by inheriting ABP's CrudAppService, with no custom logic. The base class checks the policy named
 * by each property before the matching operation. Get and list share one policy, while create,
 * update and delete each have their own.
 */
using System;
using QuaviNia.XTime.LowCode.LowCode.App.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.LowCode.LowCode;

namespace QuaviNia.XTime.LowCode.LowCode
{
    /// <summary>
    /// 低代码记录应用层服务接口
    /// </summary>
    public class LowCodeRecordsAppService : CrudAppService<
        LowCodeRecords,
        LowCodeRecordsDto,
        Guid,
        PagedAndSortedResultRequestDto,
        LowCodeRecordsCreateDto,
        LowCodeRecordsUpdateDto>, ILowCodeRecordsAppService
    {
        private readonly ILowCodeRecordsRepository _repository;
        protected override string GetPolicyName { get; set; } = "LowCode.LowCodeRecords";
        protected override string GetListPolicyName { get; set; } = "LowCode.LowCodeRecords";
        protected override string CreatePolicyName { get; set; } = "LowCode.LowCodeRecords.Create";
        protected override string UpdatePolicyName { get; set; } = "LowCode.LowCodeRecords.Update";
        protected override string DeletePolicyName { get; set; } = "LowCode.LowCodeRecords.Delete";


        /// <summary>
        /// The repository given to the base class is the one every inherited CRUD operation reads
        /// from and writes to.
        /// </summary>
        public LowCodeRecordsAppService(ILowCodeRecordsRepository repository) : base(repository)
        {
            _repository = repository;
        }

    }
}
