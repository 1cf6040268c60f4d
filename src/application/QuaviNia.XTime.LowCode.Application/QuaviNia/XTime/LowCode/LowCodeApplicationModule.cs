/*
 * ABP application-layer module that lists the domain, contract, DDD, AutoMapper, Site and Identity
 * modules it depends on, then sets up AutoMapper as the object mapper and loads this assembly's
 * profiles.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Identity;
using Volo.Abp.Modularity;

namespace QuaviNia.XTime.LowCode;

[DependsOn(
    typeof(LowCodeDomainModule),
    typeof(LowCodeApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule),
    typeof(Site.SiteDomainModule),
    typeof(Site.SiteApplicationContractsModule),
    typeof(AbpIdentityApplicationModule)
    )]
public class LowCodeApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Sets AutoMapper as the object mapper for the context keyed by this module type, which
        // LowCodeAppService selects through ObjectMapperContext.
        context.Services.AddAutoMapperObjectMapper<LowCodeApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // AddMaps scans this module's assembly for Profile classes, and validate: false skips
            // configuration validation, so unmapped destination members are not reported at
            // startup.
            options.AddMaps<LowCodeApplicationModule>(validate: false);
        });
    }
}
