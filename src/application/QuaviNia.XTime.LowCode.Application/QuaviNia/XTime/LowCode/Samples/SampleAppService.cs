/*
 * Sample service that returns a fixed DTO with Value 42, once openly and once behind
 * authorization.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace QuaviNia.XTime.LowCode.Samples;

public class SampleAppService : LowCodeAppService, ISampleAppService
{
    public Task<SampleDto> GetAsync()
    {
        return Task.FromResult(
            new SampleDto
            {
                Value = 42
            }
        );
    }

    /// <summary>
    /// Authorize requires an authenticated caller before the method runs, and the result is
    /// otherwise identical to GetAsync.
    /// </summary>
    [Authorize]
    public Task<SampleDto> GetAuthorizedAsync()
    {
        return Task.FromResult(
            new SampleDto
            {
                Value = 42
            }
        );
    }
}
