/*
 * Exposes the standard create, read, list, update and delete operations for low-code
 * configurations through ABP's CrudAppService. Each operation is guarded by the policy named in
 * the matching property. These policy names differ from the LowCode.Admin.LowCodes policies on the
 * admin service, so permissions for the two services are granted separately.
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
    /// 低代码配置应用层服务接口
    /// </summary>
    public class LowCodesAppService : CrudAppService<
        LowCodes,
        LowCodesDto,
        Guid,
        PagedAndSortedResultRequestDto,
        LowCodesCreateDto,
        LowCodesUpdateDto>, ILowCodesAppService
    {
        private readonly ILowCodesRepository _repository;
        protected override string GetPolicyName { get; set; } = "LowCode.LowCodes";
        protected override string GetListPolicyName { get; set; } = "LowCode.LowCodes";
        protected override string CreatePolicyName { get; set; } = "LowCode.LowCodes.Create";
        protected override string UpdatePolicyName { get; set; } = "LowCode.LowCodes.Update";
        protected override string DeletePolicyName { get; set; } = "LowCode.LowCodes.Delete";


        /// <summary>
        /// Every inherited CRUD operation uses this repository for its data access.
        /// </summary>
        public LowCodesAppService(ILowCodesRepository repository) : base(repository)
        {
            _repository = repository;
        }

    }
}
