// Stand-in for the ABP framework (Volo.Abp), which the NuGet registry here does not serve: object mapping, handed on to AutoMapper.
using System.Reflection;
using AutoMapper;
using Microsoft.Extensions.Options;
using Volo.Abp.AutoMapper;

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperOptions
    {
        public List<Assembly> Assemblies { get; } = new();

        public bool Validate { get; set; }

        public void AddMaps<TModule>(bool validate = false)
        {
            Assemblies.Add(typeof(TModule).Assembly);
            Validate |= validate;
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpAutoMapperServiceCollectionExtensions
    {
        /// <summary>
        /// TContext is ignored here, and one plain AutoMapper IMapper is registered, whereas ABP
        /// registers an object mapper for that context.
        /// </summary>
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
        {
            return services.AddSingleton(provider =>
            {
                var options = provider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value;
                var configuration = new MapperConfiguration(c => c.AddMaps(options.Assemblies));
                if (options.Validate)
                {
                    configuration.AssertConfigurationIsValid();
                }
                return configuration.CreateMapper();
            });
        }
    }
}
