/*
 * Admin service for viewing, listing, deleting and changing the status of low-code records. The
 * read methods join each record to its parent low-code on LowCodeId, so every result also carries
 * that low-code's Id and Name. Each method does its work inside try/catch and returns a
 * ResponseData envelope. When an exception is caught, only Message is set and Status keeps its
 * default value, so callers must check Status instead of expecting exceptions. Status updates go
 * through LowCodeRecordsManager, while deletes call the repository directly.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.LowCode.LowCode.Admin.Dtos;
using QuaviNia.XTime.LowCode.LowCode.Manager;
using QuaviNia.XTime.Site.Site;
using System.Linq.Expressions;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.LowCode.LowCode
{
    /// <summary>
    /// This policy covers every method. Delete and Update also carry their own policies, so callers
    /// of those need both.
    /// </summary>
    [Authorize("LowCode.Admin.LowCodeRecords")]
    public class LowCodeRecordsAdminAppService : ApplicationService, ILowCodeRecordsAdminAppService
    {
        private readonly IChannelsRepository _channelsRepository;
        private readonly ILowCodesRepository _lowCodesRepository;
        private readonly LowCodesManager _lowCodesManager;
        private readonly ILowCodeRecordsRepository _lowCodeRecordsRepository;
        private readonly LowCodeRecordsManager _lowCodeRecordsManager;

        public LowCodeRecordsAdminAppService(
            IChannelsRepository channelsRepository,
            ILowCodesRepository lowCodesRepository,
            LowCodesManager lowCodesManager,
            ILowCodeRecordsRepository lowCodeRecordsRepository,
            LowCodeRecordsManager lowCodeRecordsManager)
        {
            _channelsRepository = channelsRepository;
            _lowCodesRepository = lowCodesRepository;
            _lowCodesManager = lowCodesManager;
            _lowCodeRecordsRepository = lowCodeRecordsRepository;
            _lowCodeRecordsManager = lowCodeRecordsManager;
        }

        public virtual async Task<ResponseData<LowCodeRecordsDto>> GetAsync(Guid id)
        {
            var response = new ResponseData<LowCodeRecordsDto>();
            try
            {
                var lowCodes = await _lowCodesRepository.GetQueryableAsync();
                var lowCodeRecords = await _lowCodeRecordsRepository.GetQueryableAsync();


                // This is an inner join, so a record whose LowCodeId matches no low-code is not
                // found and ends up as NotResponseData. FirstOrDefault runs the query
                // synchronously.
                var entity = lowCodeRecords.Join(lowCodes, lowCodeRecords => lowCodeRecords.LowCodeId, lowCodes => lowCodes.Id, (lowCodeRecords, lowCodes) => new { lowCodeRecords, lowCodes })
                     .Where(x => x.lowCodeRecords.Id == id)
                    .Select(x => new LowCodeRecordsDto
                    {
                        Content = x.lowCodeRecords.Content,
                        CreateDate = x.lowCodeRecords.CreateDate,
                        Id = x.lowCodeRecords.Id,
                        Status = x.lowCodeRecords.Status,
                        LowCodeId = x.lowCodes.Id,
                        LowCodeName = x.lowCodes.Name,
                        InviterId = x.lowCodeRecords.InviterId,
                        UserId = x.lowCodeRecords.UserId
                    }).FirstOrDefault();

                // When nothing matches, Data stays null and NotResponseData tells the caller the
                // id produced no row.
                if (entity is null)
                {
                    response.Status = Enum.ResponseStatus.NotResponseData;
                    return response;
                }

                response.Data = entity;
                response.Status = Enum.ResponseStatus.Ok;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        [Authorize("LowCode.Admin.LowCodeRecords.Delete")]
        public virtual async Task<ResponseData<LowCodeRecordsDeleteResponseDto>> DeleteAsync(Guid id)
        {
            var response = new ResponseData<LowCodeRecordsDeleteResponseDto>();
            try
            {
                // The delete uses a predicate and its result is not checked. Result is therefore
                // reported as true whether or not any row had this id.
                await _lowCodeRecordsRepository.DeleteAsync(x => x.Id == id);
                response.Data = new LowCodeRecordsDeleteResponseDto { Result = true };
                response.Status = Enum.ResponseStatus.Ok;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        public virtual async Task<ResponseData<PagedResultDto<LowCodeRecordsPageDto>>> GetPageAsync(LowCodeRecordsPageRequestDto input)
        {
            var response = new ResponseData<PagedResultDto<LowCodeRecordsPageDto>>();
            // Translates the page-based request into ABP's skip/take form. It is built before the
            // try block, so a failure here propagates to the caller instead of being written to
            // Message.
            var pagedAndSortedResultRequestDto = new PagedAndSortedResultRequestDto { MaxResultCount = input.PageSize, SkipCount = input.GetSkipCount() };
            try
            {
                var lowCodes = await _lowCodesRepository.GetQueryableAsync();
                var lowCodeRecords = await _lowCodeRecordsRepository.GetQueryableAsync();

                // Limits the rows to the one low-code named in the request. An unknown LowCodeId
                // gives an empty page with a count of 0.
                var entitys = lowCodeRecords.Join(lowCodes, lowCodeRecords => lowCodeRecords.LowCodeId, lowCodes => lowCodes.Id, (lowCodeRecords, lowCodes) => new { lowCodeRecords, lowCodes })
                    .Where(x => x.lowCodes.Id == input.LowCodeId)
                    .Select(x => new { x.lowCodes, x.lowCodeRecords });
                    
                // When Status is null this filter is skipped and records of every status are
                // returned.
                entitys = entitys
                    .WhereIf(input.Status != null, x => x.lowCodeRecords.Status == input.Status);

                // The count is taken after filtering but before paging, so TotalCount covers all
                // matches. For example, 45 matching rows with PageSize 20 give a count of 45,
                // while each page holds at most 20 items.
                long count = entitys.Count();

                // PageBy applies the skip and take, but no ordering is set first, so the order
                // within and across pages depends on the database. Unlike GetAsync, the page items
                // leave out Content.
                var resultData = entitys.PageBy(pagedAndSortedResultRequestDto).Select(
                    x => new LowCodeRecordsPageDto
                    {
                        CreateDate = x.lowCodeRecords.CreateDate,
                        Id = x.lowCodeRecords.Id,
                        Status = x.lowCodeRecords.Status,
                        LowCodeId=x.lowCodes.Id,
                        LowCodeName=x.lowCodes.Name,
                        InviterId=x.lowCodeRecords.InviterId,
                        UserId=x.lowCodeRecords.UserId
                    }).ToList();


                response.Data = new PagedResultDto<LowCodeRecordsPageDto>(count, resultData);
                response.Status = Enum.ResponseStatus.Ok;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }

        [Authorize("LowCode.Admin.LowCodeRecords.Update")]
        public virtual async Task<ResponseData<LowCodeRecordsUpdateResponseDto>> UpdateAsync(Guid id, LowCodeRecordsUpdateDto input)
        {
            var response = new ResponseData<LowCodeRecordsUpdateResponseDto>();
            try
            {
                // Hands the status change to the manager, and its returned entity is mapped into
                // the response. Any exception the manager throws is reported through Message.
                var lowCodeRecords = await _lowCodeRecordsManager.UpdateAsync(id,input.Status);

                response.Data = ObjectMapper.Map<LowCodeRecords, LowCodeRecordsUpdateResponseDto>(lowCodeRecords);
                response.Status = Enum.ResponseStatus.Ok;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
            }
            return response;
        }
    }
}
