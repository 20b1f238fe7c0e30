/*
 * Sets up the API's dependency graph. It registers a Sqlite-backed EF Core context, binds e-mail
 * settings from the "Email" configuration section, adds the repositories and services per request
 * scope, and adds the S3 storage service as one shared instance. After the build, a short-lived
 * scope makes sure the database schema exists, and only then are the controllers mapped and the
 * app started.
 */
using Jalbevan.Application.Services;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;
using Jalbevan.Domain.Options;
using Jalbevan.Infrastructure.Data;
using Jalbevan.Infrastructure.Data.Repositories;
using Jalbevan.Infrastructure.External;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
// AddDbContext registers the context as scoped, so every repository and service resolved within
// one request shares one context and its change tracker.
builder.Services.AddDbContext<JalbevanDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));
builder.Services.Configure<EmailOptions>(builder.Configuration.GetSection("Email"));

builder.Services.AddScoped<IEmailService, Jalbevan.Infrastructure.External.EmailService>();
// Singleton: the storage service builds its S3 client once from configuration and depends only on
// IConfiguration, so one instance serves every request.
builder.Services.AddSingleton<IFileStorageService, S3FileStorageService>();

builder.Services.AddScoped<IUserRepository, UserRepository>();
builder.Services.AddScoped<IPasswordResetTokenRepository, PasswordResetTokenRepository>();
builder.Services.AddScoped<IStateRepository, StateRepository>();
builder.Services.AddScoped<ICityRepository, CityRepository>();
builder.Services.AddScoped<IDiaperRepository, DiaperRepository>();
builder.Services.AddScoped<IToyRepository, ToyRepository>();
builder.Services.AddScoped<IAdRepository, AdRepository>();
builder.Services.AddScoped<IBaseFileRepository, BaseFileRepository>();

builder.Services.AddScoped<IUsersService, UsersService>();
builder.Services.AddScoped<IAuthService, AuthService>();
builder.Services.AddScoped<IStateService, StateService>();
builder.Services.AddScoped<ICityService, CityService>();
builder.Services.AddScoped<IToyService, ToyService>();
builder.Services.AddScoped<IAdService, AdService>();
builder.Services.AddScoped<IBaseFileService, BaseFileService>();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds the schema only when the database is missing. It applies no migrations
    // and leaves an existing schema as it is, so later entity changes do not reach an existing
    // database.
    scope.ServiceProvider.GetRequiredService<JalbevanDbContext>().Database.EnsureCreated();
}

app.MapControllers();

app.Run();
