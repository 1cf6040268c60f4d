/*
 * Defines the request and response shapes of the low-code module, with admin DTOs in one namespace
 * and app DTOs deriving from them in the other. Each chain grows by inheritance, so a full DTO
 * carries every create field and a create DTO carries every update field. Page requests count
 * pages from 1 and convert that to a skip count for the query.
 */
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Enum.LowCode;

namespace QuaviNia.XTime.LowCode.LowCode.Admin.Dtos
{
    public class PageRequestDto
    {
        public int PageIndex { get; set; } = 1;

        public int PageSize { get; set; } = 10;

        /// <summary>
        /// Pages start at 1, so PageIndex 2 with PageSize 2 skips (2 - 1) * 2 = 2 rows; PageIndex 0
        /// gives -PageSize.
        /// </summary>
        public int GetSkipCount() => (PageIndex - 1) * PageSize;
    }

    public class LowCodesPageRequestDto : PageRequestDto
    {
        /// <summary>
        /// Not nullable, so a request without ChannelId binds Guid.Empty.
        /// </summary>
        public Guid ChannelId { get; set; }

        /// <summary>
        /// The filters are nullable, so an omitted query parameter binds as null.
        /// </summary>
        public Status? Status { get; set; }

        public LowCodeType? Type { get; set; }

        public SystemType? SystemType { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// Holds only the fields that stay editable; ChannelId, Code, Type and SystemType are set at
    /// creation and are absent here.
    /// </summary>
    public class LowCodesUpdateDto
    {
        public string Name { get; set; }

        public string Thumb { get; set; }

        public string Synopsis { get; set; }

        public string Config { get; set; }

        public Status Status { get; set; }

        public int Sort { get; set; }
    }

    public class LowCodesCreateDto : LowCodesUpdateDto
    {
        public Guid ChannelId { get; set; }

        public string Code { get; set; }

        public LowCodeType Type { get; set; }

        public SystemType SystemType { get; set; }
    }

    public class LowCodesDto : LowCodesCreateDto
    {
        public Guid Id { get; set; }
    }

    public class LowCodesPageDto : LowCodesDto
    {
    }

    public class LowCodesCreateResponseDto
    {
        public Guid Id { get; set; }
    }

    public class LowCodesUpdateResponseDto
    {
        public Guid Id { get; set; }
    }

    public class LowCodesDeleteResponseDto
    {
        public bool Result { get; set; }
    }

    public class LowCodeRecordsPageRequestDto : PageRequestDto
    {
        public Guid LowCodeId { get; set; }

        public Status? Status { get; set; }
    }

    public class LowCodeRecordsPageDto
    {
        public Guid Id { get; set; }

        public Guid LowCodeId { get; set; }

        /// <summary>
        /// Not a field of the record entity; the tests expect the owning config's name here.
        /// </summary>
        public string LowCodeName { get; set; }

        public DateTime CreateDate { get; set; }

        public Status Status { get; set; }

        public Guid? InviterId { get; set; }

        public Guid? UserId { get; set; }
    }

    public class LowCodeRecordsDto : LowCodeRecordsPageDto
    {
        public string Content { get; set; }
    }

    public class LowCodeRecordsUpdateDto
    {
        public Status Status { get; set; }
    }

    public class LowCodeRecordsUpdateResponseDto
    {
        public Guid Id { get; set; }
    }

    public class LowCodeRecordsDeleteResponseDto
    {
        public bool Result { get; set; }
    }
}

namespace QuaviNia.XTime.LowCode.LowCode.App.Dtos
{
    public class LowCodesCreateDto : Admin.Dtos.LowCodesCreateDto
    {
    }

    /// <summary>
    /// Derives from the admin create DTO, not the update one, so an update through this type also
    /// carries ChannelId, Code, Type and SystemType.
    /// </summary>
    public class LowCodesUpdateDto : Admin.Dtos.LowCodesCreateDto
    {
    }

    public class LowCodesDto : Admin.Dtos.LowCodesDto
    {
    }

    public class LowCodeRecordsCreateDto
    {
        public Guid LowCodeId { get; set; }

        public string Content { get; set; }

        public Status Status { get; set; }

        public Guid? InviterId { get; set; }

        public Guid? UserId { get; set; }
    }

    public class LowCodeRecordsUpdateDto : LowCodeRecordsCreateDto
    {
    }

    public class LowCodeRecordsDto : LowCodeRecordsCreateDto
    {
        public Guid Id { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
