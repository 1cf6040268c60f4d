// Stand-in for the ABP framework (Volo.Abp), which the NuGet registry here does not serve: modules and conventional registration.
using System.Reflection;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.DependencyInjection
{
    public interface ITransientDependency
    {
    }
}

namespace Volo.Abp.Modularity
{
    public class ServiceConfigurationContext(IServiceCollection services)
    {
        public IServiceCollection Services { get; } = services;
    }

    public class DependsOnAttribute(params Type[] dependedTypes) : Attribute
    {
        public Type[] DependedTypes { get; } = dependedTypes;
    }

    public abstract class AbpModule
    {
        internal ServiceConfigurationContext ServiceConfigurationContext { get; set; }

        public virtual void ConfigureServices(ServiceConfigurationContext context)
        {
        }

        protected void Configure<TOptions>(Action<TOptions> configureOptions) where TOptions : class
        {
            ServiceConfigurationContext.Services.Configure(configureOptions);
        }
    }
}

namespace Volo.Abp.Application
{
    public class AbpDddApplicationModule : AbpModule
    {
    }
}

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperModule : AbpModule
    {
    }
}

namespace Volo.Abp.Identity
{
    public class AbpIdentityApplicationModule : AbpModule
    {
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpApplicationServiceCollectionExtensions
    {
        public static IServiceCollection AddApplication<TModule>(this IServiceCollection services) where TModule : AbpModule
        {
            var modules = new List<Type>();
            AddModule(typeof(TModule), modules);
            foreach (var type in modules.Select(m => m.Assembly).Distinct().SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(ITransientDependency).IsAssignableFrom(t)))
            {
                // Every interface of the class is registered here, unlike ABP, which by default
                // exposes only the class and the interfaces whose names match it, such as
                // ILowCodesRepository for LowCodesRepository.
                services.AddTransient(type);
                foreach (var serviceType in type.GetInterfaces())
                {
                    services.AddTransient(serviceType, type);
                }
            }
            var context = new ServiceConfigurationContext(services);
            foreach (var module in modules.Select(m => (AbpModule)Activator.CreateInstance(m)))
            {
                module.ServiceConfigurationContext = context;
                // Only ConfigureServices runs; ABP modules also get pre-configure, post-configure
                // and initialization calls, which this stub never makes.
                module.ConfigureServices(context);
            }
            return services;
        }

        private static void AddModule(Type moduleType, List<Type> modules)
        {
            if (modules.Contains(moduleType))
            {
                return;
            }
            foreach (var dependedType in moduleType.GetCustomAttributes<DependsOnAttribute>().SelectMany(a => a.DependedTypes))
            {
                AddModule(dependedType, modules);
            }
            modules.Add(moduleType);
        }
    }
}
