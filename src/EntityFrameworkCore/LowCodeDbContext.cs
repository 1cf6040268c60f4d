using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.LowCode.LowCode;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.LowCode.EntityFrameworkCore
{
    public class LowCodeDbContext : DbContext
    {
        public LowCodeDbContext(DbContextOptions<LowCodeDbContext> options) : base(options)
        {
        }

        public DbSet<LowCodes> LowCodes { get; set; }

        public DbSet<LowCodeRecords> LowCodeRecords { get; set; }
    }

    public class LowCodesRepository : EfCoreRepository<LowCodeDbContext, LowCodes, Guid>, ILowCodesRepository
    {
        public LowCodesRepository(LowCodeDbContext dbContext) : base(dbContext)
        {
        }
    }

    public class LowCodeRecordsRepository : EfCoreRepository<LowCodeDbContext, LowCodeRecords, Guid>, ILowCodeRecordsRepository
    {
        public LowCodeRecordsRepository(LowCodeDbContext dbContext) : base(dbContext)
        {
        }
    }
}
