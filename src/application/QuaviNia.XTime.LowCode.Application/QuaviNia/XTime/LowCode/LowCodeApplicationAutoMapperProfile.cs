/*
 * Declares the app-side AutoMapper maps: entities map to their DTOs, and create or update DTOs map
 * back onto LowCodes and LowCodeRecords entities.
 */
using AutoMapper;
using QuaviNia.XTime.LowCode.LowCode;
using QuaviNia.XTime.LowCode.LowCode.App.Dtos;

namespace QuaviNia.XTime.LowCode;

public class LowCodeApplicationAutoMapperProfile : Profile
{
    public LowCodeApplicationAutoMapperProfile()
    {
        CreateMap<LowCodes, LowCodesDto>();
        CreateMap<LowCodesCreateDto, LowCodes>(MemberList.Destination);
        CreateMap<LowCodesUpdateDto, LowCodes>(MemberList.Destination);

        // LowCodeRecords uses the same entity-to-DTO, create and update maps as LowCodes.
        CreateMap<LowCodeRecords, LowCodeRecordsDto>();
        CreateMap<LowCodeRecordsCreateDto, LowCodeRecords>(MemberList.Destination);
        CreateMap<LowCodeRecordsUpdateDto, LowCodeRecords>(MemberList.Destination);
    }
}
