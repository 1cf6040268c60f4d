// Stand-in for the ABP framework (Volo.Abp), which the NuGet registry here does not serve: application services and their DTOs.
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Volo.Abp.Application.Dtos;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.Application.Dtos
{
    public class PagedAndSortedResultRequestDto
    {
        public int SkipCount { get; set; }

        public int MaxResultCount { get; set; } = 10;
    }

    public class PagedResultDto<T>(long totalCount, IReadOnlyList<T> items)
    {
        public long TotalCount { get; } = totalCount;

        public IReadOnlyList<T> Items { get; } = items;
    }
}

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService
    {
    }

    public interface ICrudAppService<TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput> : IApplicationService
    {
    }

    public abstract class ApplicationService : IApplicationService, ITransientDependency
    {
        [ControllerContext]
        public ControllerContext ControllerContext { get; set; }

        /// <summary>
        /// Resolves services from the current request, so this stub works only inside an MVC
        /// action; ABP injects a service provider into application services instead.
        /// </summary>
        protected IServiceProvider ServiceProvider => ControllerContext.HttpContext.RequestServices;

        protected IMapper ObjectMapper => ServiceProvider.GetRequiredService<IMapper>();

        protected Type LocalizationResource { get; set; }

        protected Type ObjectMapperContext { get; set; }
    }

    public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
        : ApplicationService
        where TEntity : Entity<TKey>
        where TGetListInput : PagedAndSortedResultRequestDto
    {
        protected IRepository<TEntity, TKey> Repository { get; } = repository;

        protected virtual string GetPolicyName { get; set; }

        protected virtual string GetListPolicyName { get; set; }

        protected virtual string CreatePolicyName { get; set; }

        protected virtual string UpdatePolicyName { get; set; }

        protected virtual string DeletePolicyName { get; set; }

        public virtual async Task<TEntityDto> GetAsync(TKey id)
        {
            await CheckPolicyAsync(GetPolicyName);
            return ObjectMapper.Map<TEntity, TEntityDto>(await Repository.GetAsync(id));
        }

        public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
        {
            await CheckPolicyAsync(GetListPolicyName);
            var query = await Repository.GetQueryableAsync();
            var entities = query.PageBy(input).ToList();
            // No order is applied; ABP sorts by the request's Sorting or by a default order before
            // paging.
            return new PagedResultDto<TEntityDto>(query.Count(), ObjectMapper.Map<List<TEntity>, List<TEntityDto>>(entities));
        }

        public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
        {
            await CheckPolicyAsync(CreatePolicyName);
            var entity = await Repository.InsertAsync(ObjectMapper.Map<TCreateInput, TEntity>(input));
            return ObjectMapper.Map<TEntity, TEntityDto>(entity);
        }

        public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
        {
            await CheckPolicyAsync(UpdatePolicyName);
            var entity = ObjectMapper.Map(input, await Repository.GetAsync(id));
            return ObjectMapper.Map<TEntity, TEntityDto>(await Repository.UpdateAsync(entity));
        }

        public virtual async Task DeleteAsync(TKey id)
        {
            await CheckPolicyAsync(DeletePolicyName);
            await Repository.DeleteAsync(id);
        }

        protected async Task CheckPolicyAsync(string policyName)
        {
            // Every call is checked, even one with an empty policy name, and a failure throws
            // UnauthorizedAccessException; ABP skips empty policy names and throws its
            // AbpAuthorizationException.
            var result = await ServiceProvider.GetRequiredService<IAuthorizationService>().AuthorizeAsync(ControllerContext.HttpContext.User, policyName);
            if (!result.Succeeded)
            {
                throw new UnauthorizedAccessException(policyName);
            }
        }
    }
}

namespace System.Linq
{
    public static class AbpQueryableExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
        {
            return condition ? query.Where(predicate) : query;
        }

        public static IQueryable<T> PageBy<T>(this IQueryable<T> query, PagedAndSortedResultRequestDto input)
        {
            return query.Skip(input.SkipCount).Take(input.MaxResultCount);
        }
    }
}
