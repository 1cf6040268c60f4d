/*
 * Declares the AutoMapper maps from the LowCodes entity to the admin-side DTOs, and from
 * LowCodeRecords to its admin update response.
 */
using AutoMapper;
using QuaviNia.XTime.LowCode.LowCode;
using QuaviNia.XTime.LowCode.LowCode.Admin.Dtos;

namespace QuaviNia.XTime.LowCode;

public class LowCodeAdminApplicationAutoMapperProfile : Profile
{
    public LowCodeAdminApplicationAutoMapperProfile()
    {
        // MemberList.Destination means configuration validation checks that each DTO member gets a
        // value.
        CreateMap<LowCodes, LowCodesDto>(MemberList.Destination);
        CreateMap<LowCodes, LowCodesCreateResponseDto>(MemberList.Destination);
        CreateMap<LowCodes, LowCodesUpdateResponseDto>(MemberList.Destination);
        CreateMap<LowCodes, LowCodesPageDto>(MemberList.Destination);

        CreateMap<LowCodeRecords, LowCodeRecordsUpdateResponseDto>(MemberList.Destination);
    }
}
