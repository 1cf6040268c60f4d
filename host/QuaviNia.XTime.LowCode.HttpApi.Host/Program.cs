/*
 * Runs the low-code services as a web API over SQLite: it registers the module's classes, the
 * header-based sign-in and a controller for each application service, creates the schema if
 * absent, then serves requests.
 */
using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.LowCode;
using QuaviNia.XTime.LowCode.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddDbContext<LowCodeDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
builder.Services.AddApplication<LowCodeApplicationModule>();
builder.Services.AddPermissionHeaderAuthentication();
builder.Services.AddControllers().AddApplicationServiceControllers(typeof(LowCodeApplicationModule).Assembly);

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds the tables only for a new database and does not alter an existing one.
    scope.ServiceProvider.GetRequiredService<LowCodeDbContext>().Database.EnsureCreated();
}
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();
