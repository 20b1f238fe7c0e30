/*
 * Runs the real Program against a fresh SQLite file in the temp folder, with its mail sent to an
 * in-process netDumbster server. Tests resolve services through scopes and may seed states and
 * cities first.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Infrastructure.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using netDumbster.smtp;

namespace Jalbevan.Tests;

/// <summary>
/// The real Program on a temporary SQLite file, mailing to a netDumbster SMTP server on a free port.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    /// <summary>
    /// A new GUID for each factory keeps parallel fixtures from sharing a database file.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"jalbevan-{Guid.NewGuid()}.db");

    public SimpleSmtpServer Smtp { get; } = SimpleSmtpServer.Start();

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={_dbPath}");
        // Overriding Email:Port sends the app's outgoing mail to the netDumbster server started
        // above, so tests can inspect what it received.
        builder.UseSetting("Email:Port", Smtp.Configuration.Port.ToString());
    }

    public T Get<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Cities are linked through the State navigation, so one SaveChanges inserts both. With no
    /// names, only the state is seeded and the list is empty.
    /// </summary>
    public async Task<(State State, List<City> Cities)> SeedStateAsync(string uf, params string[] names)
    {
        using var scope = Services.CreateScope();
        var db = Get<JalbevanDbContext>(scope);
        var state = new State { Name = $"Estado {uf}", UF = uf };
        var cities = names.Select(c => new City { Name = c, State = state }).ToList();
        db.States.Add(state);
        db.Cities.AddRange(cities);
        await db.SaveChangesAsync();
        return (state, cities);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Smtp.Dispose();
        // Pooled connections would keep the database file open, so they are cleared before
        // File.Delete.
        SqliteConnection.ClearAllPools();
        File.Delete(_dbPath);
    }
}
