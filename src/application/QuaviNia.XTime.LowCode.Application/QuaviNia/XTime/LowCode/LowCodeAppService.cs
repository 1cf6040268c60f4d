/*
 * Base class for the module's application services that sets localized text to come from
 * LowCodeResource and object mapping to use the maps registered for LowCodeApplicationModule.
 */
using QuaviNia.XTime.LowCode.Localization;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.LowCode;

/* Inherit your application services from this class.
 */
public abstract class LowCodeAppService : ApplicationService
{
    protected LowCodeAppService()
    {
        LocalizationResource = typeof(LowCodeResource);
        ObjectMapperContext = typeof(LowCodeApplicationModule);
    }
}
