/*
 * Declares the shared response wrapper, the status and type enums, and the service interfaces of
 * the low-code module. The interfaces built on ICrudAppService take the App DTOs, and the route
 * convention serves each implementing class at an api/app path.
 */
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.LowCode.LowCode.App.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Modularity;

namespace QuaviNia.XTime
{
    /// <summary>
    /// Wraps a result with an outcome code and a message, so a caller gets HTTP 200 and must read
    /// Status; the tests do this for unknown ids.
    /// </summary>
    public class ResponseData<T>
    {
        public ResponseStatus Status { get; set; }

        public T Data { get; set; }

        public string Message { get; set; }
    }
}

namespace QuaviNia.XTime.Enum
{
    public enum ResponseStatus
    {
        Success = 1,
        /// <summary>
        /// Ok shares the value 1 with Success, so the two are interchangeable; NotResponseData is 2
        /// and the last member is 3, the codes the tests expect for a missing record and a missing
        /// config.
        /// </summary>
        Ok = Success,
        NotResponseData,
        Error_LowCodesAdminAppService_GetAsync_NotData
    }

    public enum Status
    {
        Enable = 1,
        Disable
    }
}

namespace QuaviNia.XTime.Enum.LowCode
{
    public enum LowCodeType
    {
        Page = 1,
        Form
    }

    public enum SystemType
    {
        Web = 1,
        App
    }
}

namespace QuaviNia.XTime.LowCode
{
    public class LowCodeApplicationContractsModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.LowCode.Localization
{
    public class LowCodeResource
    {
    }
}

namespace QuaviNia.XTime.LowCode.Samples
{
    public interface ISampleAppService : IApplicationService
    {
    }

    public class SampleDto
    {
        public int Value { get; set; }
    }
}

namespace QuaviNia.XTime.LowCode.LowCode
{
    public interface ILowCodesAdminAppService : IApplicationService
    {
    }

    public interface ILowCodeRecordsAdminAppService : IApplicationService
    {
    }

    public interface ILowCodesAppService : ICrudAppService<LowCodesDto, Guid, PagedAndSortedResultRequestDto, LowCodesCreateDto, LowCodesUpdateDto>
    {
    }

    public interface ILowCodeRecordsAppService : ICrudAppService<LowCodeRecordsDto, Guid, PagedAndSortedResultRequestDto, LowCodeRecordsCreateDto, LowCodeRecordsUpdateDto>
    {
    }
}
