/*
 * Integration tests for accounts against one ApiFactory that the class shares. Users are created
 * through the service, each in its own scope. Password reset goes over HTTP and reads the captured
 * e-mail from the factory's SMTP stub. Each test uses its own e-mails, CPFs and state codes,
 * because every test in the class shares the same fixture and therefore the same database and
 * mailbox.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Json;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Web;
using Jalbevan.Domain.DTO.Create;
using Jalbevan.Domain.DTO.Request;
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace Jalbevan.Tests;

public class AccountTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public AccountTests(ApiFactory factory)
    {
        _factory = factory;
    }

    /// <summary>
    /// Creates the user through the service, not HTTP, in a scope of its own so the context is
    /// disposed with it. The default password is "senha123".
    /// </summary>
    private async Task<Users> CreateUserAsync(string email, string cpf, string password = "senha123")
    {
        using var scope = _factory.Services.CreateScope();
        return await _factory.Get<IUsersService>(scope).CreateUserAsync(
            new CreateUserDTO { FullName = "Maria", Email = email, CPF = cpf, Password = password });
    }

    /// <summary>
    /// Reads the hash in a fresh scope, so a new context loads it from the database instead of
    /// returning a copy that was already tracked.
    /// </summary>
    private async Task<string> PasswordHashAsync(long userId)
    {
        using var scope = _factory.Services.CreateScope();
        return (await _factory.Get<IUserRepository>(scope).GetByIdAsync(userId))!.Password;
    }

    [Fact]
    public async Task ForgotThenResetChangesPasswordOnce()
    {
        // The flow under test: forgot, read the mailed link, reset once, confirm the new hash,
        // then confirm a second reset is refused and an unknown e-mail is not found.
        var user = await CreateUserAsync("reset@familia.example", "111");
        var oldHash = await PasswordHashAsync(user.Id);
        var client = _factory.CreateClient();

        var forgot = await client.PostAsJsonAsync("/api/password/forgot", new ForgotPasswordDTO { Email = user.Email });
        Assert.Equal(HttpStatusCode.OK, forgot.StatusCode);

        // Picks the newest message to this user. Last throws if none was sent.
        var mail = _factory.Smtp.ReceivedEmail.Last(m => m.ToAddresses[0].Address == user.Email);
        // Takes the href between single quotes in the body. Groups[1] is empty when nothing
        // matches, and the Uri constructor then throws.
        var link = Regex.Match(mail.MessageParts[0].BodyData, "href='([^']+)'").Groups[1].Value;
        // Read as the reset page would: an unescaped '+' in the query comes back as a space.
        var token = HttpUtility.ParseQueryString(new Uri(link).Query)["token"]!;
        // The link must end with the token escaped, so characters such as '+' or '/' survive the
        // query string intact.
        Assert.EndsWith("token=" + Uri.EscapeDataString(token), link);
        var reset = new ResetPasswordDTO { Token = token, NewPassword = "nova-senha" };

        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/api/password/reset", reset)).StatusCode);
        var newHash = await PasswordHashAsync(user.Id);
        // The reset must store a different hash, and the new password must verify against it.
        Assert.NotEqual(oldHash, newHash);
        Assert.True(BCrypt.Net.BCrypt.Verify("nova-senha", newHash));

        // The same token again gives 400, so a token works only once. An address with no account
        // gives 404.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/password/reset", reset)).StatusCode);
        var unknown = await client.PostAsJsonAsync("/api/password/forgot", new ForgotPasswordDTO { Email = "ninguem@familia.example" });
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);

        // With TLS on, a server that offers none gets no login or message.
        using var tls = _factory.WithWebHostBuilder(b => b.UseSetting("Email:EnableSsl", "true"));
        // The scope comes from the derived host, so the resolved e-mail service reads
        // EnableSsl=true from that host's configuration.
        using var scope = tls.Services.CreateScope();
        await Assert.ThrowsAsync<SmtpException>(() =>
            scope.ServiceProvider.GetRequiredService<IEmailService>().SendEmailAsync(user.Email, "Teste", "Teste", false));
    }

    [Fact]
    public async Task GetStatesReturnsStoredStates()
    {
        // The seeding helper names a state "Estado " plus its code, and the assertion below relies
        // on that name.
        await _factory.SeedStateAsync("PR");

        var states = await _factory.CreateClient().GetFromJsonAsync<List<StateDTO>>("/api/state");

        // Contains, not Equal, because other tests seed states into the same database.
        Assert.Contains(states!, s => s.UF == "PR" && s.Name == "Estado PR" && s.Id > 0);
    }

    [Fact]
    public async Task CreateUserHashesPasswordMailsAdminAndRejectsDuplicates()
    {
        var user = await CreateUserAsync("novo@familia.example", "222", "segredo");

        // The password is stored as a BCrypt hash, the admin notice mentions the new address, and
        // a repeated e-mail or a repeated CPF each throw.
        Assert.True(BCrypt.Net.BCrypt.Verify("segredo", await PasswordHashAsync(user.Id)));
        Assert.Contains(_factory.Smtp.ReceivedEmail, m => m.ToAddresses[0].Address == "admin@notify.example"
            && m.MessageParts[0].BodyData.Contains("novo@familia.example"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => CreateUserAsync("novo@familia.example", "333"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => CreateUserAsync("outro@familia.example", "222"));
    }

    [Fact]
    public async Task LoginGivesTokenWithUserIdOrNull()
    {
        var user = await CreateUserAsync("login@familia.example", "444", "certa");
        using var scope = _factory.Services.CreateScope();
        var auth = _factory.Get<IAuthService>(scope);

        var result = await auth.LoginAsync(new LoginRequestDTO { Email = user.Email, Password = "certa" });

        // ReadJwtToken decodes without validating the signature, only to read the claims.
        var jwt = new JwtSecurityTokenHandler().ReadJwtToken(result!.Token);
        // The userId claim holds the id as text, and the subject is the e-mail.
        Assert.Equal(user.Id.ToString(), jwt.Claims.Single(c => c.Type == "userId").Value);
        Assert.Equal(user.Email, jwt.Subject);
        // A wrong password and an unknown e-mail both yield null rather than throwing.
        Assert.Null(await auth.LoginAsync(new LoginRequestDTO { Email = user.Email, Password = "errada" }));
        Assert.Null(await auth.LoginAsync(new LoginRequestDTO { Email = "ninguem@familia.example", Password = "certa" }));
    }

    [Fact]
    public async Task CitiesAreFilteredByState()
    {
        // A second state gives the filter something to exclude: Pelotas must not appear.
        var (sc, _) = await _factory.SeedStateAsync("SC", "Joinville", "Blumenau");
        await _factory.SeedStateAsync("RS", "Pelotas");
        using var scope = _factory.Services.CreateScope();

        var cities = await _factory.Get<ICityService>(scope).GetCitiesByStateIdAsync(sc.Id);

        // Order() sorts the names because the repository returns cities unordered.
        Assert.Equal(new[] { "Blumenau", "Joinville" }, cities.Select(c => c.Name).Order());
    }
}
