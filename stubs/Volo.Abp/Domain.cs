// Stand-in for the ABP framework (Volo.Abp), which the NuGet registry here does not serve: entities, domain services and repositories on EF Core.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public virtual TKey Id { get; protected set; }
    }
}

namespace Volo.Abp.Domain.Services
{
    public abstract class DomainService : ITransientDependency
    {
    }
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        Task<IQueryable<TEntity>> GetQueryableAsync();

        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> GetAsync(TKey id);

        Task<TEntity> InsertAsync(TEntity entity);

        Task<TEntity> UpdateAsync(TEntity entity);

        Task DeleteAsync(TKey id);

        Task DeleteAsync(Expression<Func<TEntity, bool>> predicate);
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext) : IRepository<TEntity, TKey>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        protected TDbContext DbContext { get; } = dbContext;

        protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();

        public Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(DbSet);

        public Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate) => DbSet.Where(predicate).ToListAsync();

        public async Task<TEntity> GetAsync(TKey id)
        {
            // A missing id throws KeyNotFoundException here, whereas ABP throws its
            // EntityNotFoundException.
            return await DbSet.FindAsync(id) ?? throw new KeyNotFoundException($"There is no {typeof(TEntity).Name} with id {id}");
        }

        public async Task<TEntity> InsertAsync(TEntity entity)
        {
            DbSet.Add(entity);
            // Each insert and update saves at once in this stub; ABP leaves saving to the unit of
            // work unless autoSave is passed.
            await DbContext.SaveChangesAsync();
            return entity;
        }

        public async Task<TEntity> UpdateAsync(TEntity entity)
        {
            DbSet.Update(entity);
            await DbContext.SaveChangesAsync();
            return entity;
        }

        public async Task DeleteAsync(TKey id)
        {
            var entity = await DbSet.FindAsync(id);
            if (entity != null)
            {
                DbSet.Remove(entity);
                await DbContext.SaveChangesAsync();
            }
        }

        public Task DeleteAsync(Expression<Func<TEntity, bool>> predicate) => DbSet.Where(predicate).ExecuteDeleteAsync();
    }
}
