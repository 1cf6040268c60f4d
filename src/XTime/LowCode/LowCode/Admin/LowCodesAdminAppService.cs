/*
 * Serves admin reads and writes of low-code configurations: get one by id, create, update, delete,
 * and a filtered, paged list. Every method wraps its result in a ResponseData envelope. It sets
 * Status to Success only after the work completes. If anything throws, the method catches it,
 * copies the exception message into Message and leaves Status as it was, so callers must check
 * Status rather than expect exceptions. Create and update go through LowCodesManager, while get,
 * list and delete use the repositories directly. The class-level policy covers all methods, and
 * create, update and delete each require one more policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.LowCode.LowCode.Admin.Dtos;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.LowCode.LowCode.Manager;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Enum.LowCode;

namespace QuaviNia.XTime.LowCode.LowCode
{
    /// <summary>
    /// 低代码配置应用层服务接口
    /// </summary>
    [Authorize("LowCode.Admin.LowCodes")]
    public class LowCodesAdminAppService : ApplicationService, ILowCodesAdminAppService
    {
        private readonly IChannelsRepository _channelsRepository;
        private readonly ILowCodesRepository _lowCodesRepository;
        private readonly LowCodesManager _lowCodesManager;
        private readonly ILowCodeRecordsRepository _lowCodeRecordsRepository;

        /// <summary>
        /// 管理低代码配置的构造
        /// </summary>
        /// <param name="channelsRepository"></param>
        /// <param name="lowCodesRepository"></param>
        /// <param name="lowCodesManager"></param>
        /// <param name="lowCodeRecordsRepository"></param>

        public LowCodesAdminAppService(IChannelsRepository channelsRepository, ILowCodesRepository lowCodesRepository, LowCodesManager lowCodesManager, ILowCodeRecordsRepository lowCodeRecordsRepository)
        {
            _channelsRepository = channelsRepository;
            _lowCodesRepository = lowCodesRepository;
            _lowCodesManager = lowCodesManager;
            _lowCodeRecordsRepository = lowCodeRecordsRepository;

        }

        /// <summary>
        /// 获取低代码配置
        /// </summary>
        /// <param name="id">低代码配置Id</param>
        /// <returns></returns>
        public virtual async Task<ResponseData<LowCodesDto>> GetAsync(Guid id)
        {
            var response = new ResponseData<LowCodesDto>();
            try
            {
                // A predicate query is used instead of a single-entity lookup, so a missing id
                // gives an empty list, which the check below reports as the NotData status.
                var model = await _lowCodesRepository.GetListAsync(x => x.Id == id).ConfigureAwait(false);
                if (model.FirstOrDefault() == null)
                {
                    response.Status = ResponseStatus.Error_LowCodesAdminAppService_GetAsync_NotData;
                    return response;
                }
                // FirstOrDefault runs again on the already loaded list and returns the element
                // that passed the null check above.
                response.Data = ObjectMapper.Map<LowCodes, LowCodesDto>(model.FirstOrDefault());
                response.Status = ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 新增低代码配置
        /// </summary>
        /// <param name="input">新增低代码配置模型</param>
        /// <returns></returns>
        [Authorize("LowCode.Admin.LowCodes.Create")]
        public virtual async Task<ResponseData<LowCodesCreateResponseDto>> InsertAsync(LowCodesCreateDto input)
        {
            var response = new ResponseData<LowCodesCreateResponseDto>();
            try
            {
                // ChannelId, Code, Type and SystemType are passed only here; the update path below
                // does not take them, so they cannot be changed through this service.
                var lowCodes = await _lowCodesManager.CreateAsync(input.ChannelId, input.Name, input.Thumb, input.Synopsis, input.Code, input.Config, input.Status, input.Type, input.SystemType, input.Sort).ConfigureAwait(false);
                response.Data = ObjectMapper.Map<LowCodes, LowCodesCreateResponseDto>(lowCodes);
                response.Status = ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 更新低代码配置
        /// </summary>
        /// <param name="id">低代码配置Id</param>
        /// <param name="input">更新低代码配置模型</param>
        /// <returns></returns>
        [Authorize("LowCode.Admin.LowCodes.Update")]
        public virtual async Task<ResponseData<LowCodesUpdateResponseDto>> UpdateAsync(Guid id, LowCodesUpdateDto input)
        {
            var response = new ResponseData<LowCodesUpdateResponseDto>();
            try
            {
                // The id comes from the method argument, not from the input; only name, thumb,
                // synopsis, config, status and sort are sent for change.
                var lowCodes = await _lowCodesManager.UpdateAsync(id, input.Name, input.Thumb, input.Synopsis, input.Config, input.Status, input.Sort).ConfigureAwait(false);
                response.Data = ObjectMapper.Map<LowCodes, LowCodesUpdateResponseDto>(lowCodes);
                response.Status = ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 删除低代码配置
        /// </summary>
        /// <param name="id">低代码配置</param>
        /// <returns></returns>
        [Authorize("LowCode.Admin.LowCodes.Delete")]
        public virtual async Task<ResponseData<LowCodesDeleteResponseDto>> DeleteAsync(Guid id)
        {
            var response = new ResponseData<LowCodesDeleteResponseDto>();
            try
            {
                // The configuration is deleted before its records. If the record deletion throws,
                // the response gets the message and its status is not set to Success.
                await _lowCodesRepository.DeleteAsync(id).ConfigureAwait(false);
                //删除低代码后，低代码测试记录也需要删除，防止浪费
                await _lowCodeRecordsRepository.DeleteAsync(x => x.LowCodeId == id).ConfigureAwait(false);
                response.Data = new LowCodesDeleteResponseDto { Result = true };
                response.Status = ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 分页获取低代码配置
        /// </summary>
        /// <param name="input">分页获取低代码配置模型</param>
        /// <returns></returns>
        public virtual async Task<ResponseData<PagedResultDto<LowCodesPageDto>>> GetPageAsync(LowCodesPageRequestDto input)
        {
            var response = new ResponseData<PagedResultDto<LowCodesPageDto>>();
            try
            {
                // Copies the page size and skip count from the input into the ABP paging object
                // that PageBy uses below. For example, PageSize 20 with a skip count of 40 returns
                // rows 41 to 60 of the ordered query.
                var pagedAndSortedResultRequestDto = new PagedAndSortedResultRequestDto
                {
                    MaxResultCount = input.PageSize,
                    SkipCount = input.GetSkipCount()
                };
                var queryable = await _lowCodesRepository.GetQueryableAsync().ConfigureAwait(false);
                // The channel filter is always applied, so one page never mixes configurations
                // from different channels.
                var query = queryable.Where(lowCodes => lowCodes.ChannelId == input.ChannelId);
                // Each optional enum filter applies only when its value is non-null and a defined
                // member of its enum. An undefined numeric value is therefore ignored and does not
                // produce an empty result.
                if (input.Status != null && System.Enum.IsDefined(typeof(Status), input.Status))
                {
                    query = query.Where(x => x.Status == input.Status);
                }
                if (input.Type != null && System.Enum.IsDefined(typeof(LowCodeType), input.Type))
                {
                    query = query.Where(x => x.Type == input.Type);
                }
                if (input.SystemType != null && System.Enum.IsDefined(typeof(SystemType), input.SystemType))
                {
                    query = query.Where(x => x.SystemType == input.SystemType);
                }
                // A null or empty keyword skips the name filter; otherwise the keyword is a
                // substring match on Name. Rows are ordered by Sort, highest first.
                var total = query
                    .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Name.Contains(input.Keyword))
                    .OrderByDescending(x => x.Sort);

                // The count runs on the filtered query before paging, so it covers all matches.
                // For example, 57 matches with page size 20 give a total of 57 and at most 20
                // items in the list.
                var count = total.Count();
                var currents = total.PageBy(pagedAndSortedResultRequestDto).ToList();
                var listDto = ObjectMapper.Map<List<LowCodes>, List<LowCodesPageDto>>(currents);

                response.Data = new PagedResultDto<LowCodesPageDto>(count, listDto);
                response.Status = ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }
    }
}
