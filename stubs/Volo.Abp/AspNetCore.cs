// Stand-in for the ABP framework (Volo.Abp), which the NuGet registry here does not serve: application services as MVC controllers
// at ABP's auto API routes, and a stand-in for ABP's sign-in server: header "X-Permissions: A,B" signs the caller in with permissions A and B.
using System.Reflection;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Volo.Abp.Application.Services;
using Volo.Abp.AspNetCore;

namespace Volo.Abp.AspNetCore
{
    public class ApplicationServiceControllerFeatureProvider : ControllerFeatureProvider
    {
        protected override bool IsController(TypeInfo typeInfo)
        {
            return typeof(IApplicationService).IsAssignableFrom(typeInfo) && typeInfo.IsPublic && !typeInfo.IsAbstract;
        }
    }

    public class ApplicationServiceConvention : IApplicationModelConvention
    {
        private static readonly string[] Verbs = { "Get", "Create", "Insert", "Update", "Delete" };

        public void Apply(ApplicationModel application)
        {
            foreach (var action in application.Controllers.SelectMany(c => c.Actions))
            {
                var template = "api/app/" + Kebab(action.Controller.ControllerType.Name.Replace("AppService", ""));
                var name = action.ActionMethod.Name.Replace("Async", "");
                // Only Get, Create, Insert, Update and Delete are known prefixes here; ABP also
                // maps Put, Remove, Add, Post and Patch, so a Remove method is POST in this stub
                // but DELETE in ABP.
                var verb = Verbs.FirstOrDefault(name.StartsWith) ?? "";
                foreach (var parameter in action.Parameters)
                {
                    if (parameter.ParameterName == "id")
                    {
                        template += "/{id}";
                    }
                    else if (verb != "Get" && parameter.ParameterType.IsClass)
                    {
                        parameter.BindingInfo = new BindingInfo { BindingSource = BindingSource.Body };
                    }
                }
                var rest = name[verb.Length..];
                if (rest != "" && rest != "List")
                {
                    template += "/" + Kebab(rest);
                }
                var method = verb switch { "Get" => "GET", "Update" => "PUT", "Delete" => "DELETE", _ => "POST" };
                action.Selectors[0].AttributeRouteModel = new AttributeRouteModel { Template = template };
                action.Selectors[0].ActionConstraints.Add(new HttpMethodActionConstraint(new[] { method }));
            }
        }

        private static string Kebab(string name) => Regex.Replace(name, "(?<!^)[A-Z]", "-$0").ToLowerInvariant();
    }

    public class AbpExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            // A refusal gives a bare 403 even to a caller who is not signed in, and other
            // exceptions stay unhandled; ABP answers such a caller with 401 and wraps errors in a
            // JSON error body.
            context.Result = context.Exception switch
            {
                UnauthorizedAccessException => new StatusCodeResult(StatusCodes.Status403Forbidden),
                KeyNotFoundException => new NotFoundResult(),
                _ => null
            };
        }
    }

    public class PermissionHeaderAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
        : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
    {
        public const string SchemeName = "X-Permissions";

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            string permissions = Request.Headers[SchemeName];
            if (permissions == null)
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }
            var claims = permissions.Split(',', StringSplitOptions.TrimEntries).Select(p => new Claim(PermissionPolicyProvider.ClaimType, p));
            var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, SchemeName));
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(principal, SchemeName)));
        }
    }

    public class PermissionPolicyProvider(IOptions<AuthorizationOptions> options) : DefaultAuthorizationPolicyProvider(options)
    {
        public const string ClaimType = "Permission";

        public override Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
        {
            // Unlike the base provider, registered policies and the fallback policy are never
            // consulted: every name becomes a claim check.
            return Task.FromResult(new AuthorizationPolicyBuilder().RequireClaim(ClaimType, policyName).Build());
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpAspNetCoreServiceCollectionExtensions
    {
        public static IServiceCollection AddPermissionHeaderAuthentication(this IServiceCollection services)
        {
            services.AddAuthentication(PermissionHeaderAuthenticationHandler.SchemeName)
                .AddScheme<AuthenticationSchemeOptions, PermissionHeaderAuthenticationHandler>(PermissionHeaderAuthenticationHandler.SchemeName, null);
            return services.AddSingleton<IAuthorizationPolicyProvider, PermissionPolicyProvider>();
        }

        public static IMvcBuilder AddApplicationServiceControllers(this IMvcBuilder builder, Assembly assembly)
        {
            builder.PartManager.ApplicationParts.Add(new AssemblyPart(assembly));
            builder.PartManager.FeatureProviders.Add(new ApplicationServiceControllerFeatureProvider());
            builder.Services.Replace(ServiceDescriptor.Transient<IControllerActivator, ServiceBasedControllerActivator>());
            return builder.AddMvcOptions(options =>
            {
                options.Conventions.Add(new ApplicationServiceConvention());
                options.Filters.Add<AbpExceptionFilter>();
            });
        }
    }
}
