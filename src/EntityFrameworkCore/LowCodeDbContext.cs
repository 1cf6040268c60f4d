/*
 * Maps the config and record entities to EF Core tables and gives each one an EF Core repository
 * over the same context, which the host binds to SQLite.
 */
using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.LowCode.LowCode;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.LowCode.EntityFrameworkCore
{
    public class LowCodeDbContext(DbContextOptions<LowCodeDbContext> options) : DbContext(options)
    {
        public DbSet<LowCodes> LowCodes { get; set; }

        public DbSet<LowCodeRecords> LowCodeRecords { get; set; }
    }

    /// <summary>
    /// The repositories are transient but share the request's scoped context, so all work within
    /// one request sees the same tracked entities.
    /// </summary>
    public class LowCodesRepository(LowCodeDbContext dbContext) : EfCoreRepository<LowCodeDbContext, LowCodes, Guid>(dbContext), ILowCodesRepository
    {
    }

    public class LowCodeRecordsRepository(LowCodeDbContext dbContext)
        : EfCoreRepository<LowCodeDbContext, LowCodeRecords, Guid>(dbContext), ILowCodeRecordsRepository
    {
    }
}
