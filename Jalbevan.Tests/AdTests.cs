/*
 * Integration tests for the ad use cases. Each call goes through IAdService in a fresh scope, and
 * results are checked directly in the Ads table. Each test seeds its own state and uses its own
 * user ids in the 101–108 range, so the database and mailbox that all tests share do not mix
 * results.
 */
using Jalbevan.Domain.DTO.Create;
using Jalbevan.Domain.DTO.Remove;
using Jalbevan.Domain.DTO.Update;
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Enums;
using Jalbevan.Domain.Interfaces.Services;
using Jalbevan.Infrastructure.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;

namespace Jalbevan.Tests;

public class AdTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public AdTests(ApiFactory factory)
    {
        _factory = factory;
    }

    // Each call gets its own scope, as each request would.
    private async Task<T> AdsAsync<T>(Func<IAdService, Task<T>> call)
    {
        using var scope = _factory.Services.CreateScope();
        return await call(_factory.Get<IAdService>(scope));
    }

    /// <summary>
    /// Adapts a call with no result to the generic helper by returning a dummy 0.
    /// </summary>
    private Task AdsAsync(Func<IAdService, Task> call) => AdsAsync(async s => { await call(s); return 0; });

    /// <summary>
    /// Queries Ads, so diapers and toys both come back as their concrete types, ordered by id,
    /// which the tests treat as creation order.
    /// </summary>
    private async Task<List<Ad>> StoredAdsAsync(long userId)
    {
        using var scope = _factory.Services.CreateScope();
        return await _factory.Get<JalbevanDbContext>(scope).Ads.Where(a => a.UserId == userId).OrderBy(a => a.Id).ToListAsync();
    }

    /// <summary>
    /// A minimal valid diaper ad in the given city. The state id is taken from the city, so the
    /// pair always matches.
    /// </summary>
    private static CreateDiaperDTO Diaper(long userId, City city, string title = "Fraldas P") => new()
    {
        Title = title, Description = "Pacote fechado", StateId = city.StateId, CityId = city.Id,
        Phone = "41999990000", Adress = "Rua A, 1", ExchangeValue = 30, UserId = userId, Brand = "Marca", Size = "P"
    };

    /// <summary>
    /// The toy counterpart. The params photos become the Photos list, which is empty when no photos
    /// are passed.
    /// </summary>
    private static CreateToyDTO Toy(long userId, City city, params string[] photos) => new()
    {
        Title = "Carrinho", Description = "Usado", StateId = city.StateId, CityId = city.Id, Phone = "41999990000",
        Adress = "Rua B, 2", ExchangeValue = 50, UserId = userId, Brand = "Marca", ToyCategory = ToyCategory.Carrinho,
        Photos = photos.ToList()
    };

    [Fact]
    public async Task CreateDiaperAdSavesAndMailsNotice()
    {
        var (_, cities) = await _factory.SeedStateAsync("AC", "Rio Branco");

        // A title with angle brackets, to check that the notice e-mail escapes HTML.
        await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(101, cities[0], "Fraldas <G>")));

        var diaper = Assert.IsType<Diaper>(Assert.Single(await StoredAdsAsync(101)));
        // The stored title keeps the raw brackets while the mail body holds "Fraldas &lt;G&gt;",
        // so the escaping is applied only to the e-mail.
        Assert.Equal("Fraldas <G>", diaper.Title);
        Assert.True(diaper.Active);
        Assert.Contains(_factory.Smtp.ReceivedEmail, m => m.Subject == "Novo anúncio de fralda - Jalbevan"
            && m.MessageParts[0].BodyData.Contains("Fraldas &lt;G&gt;"));
    }

    [Fact]
    public async Task CreateToyAdStoresPhotoAsJpegAtMost800Wide()
    {
        var (_, cities) = await _factory.SeedStateAsync("AL", "Maceió");

        // A PNG 1600 pixels wide must come back as a JPEG narrowed to 800 wide. The brand also
        // carries brackets, for the escaping check.
        var dto = Toy(102, cities[0], ImageHelperTests.PngDataUri(1600, 400));
        dto.Brand = "Marca <X>";
        await AdsAsync(s => s.CreateToyAdAsync(dto));

        var toy = Assert.IsType<Toy>(Assert.Single(await StoredAdsAsync(102)));
        // Load with an out format reports the encoding detected from the bytes, so the check does
        // not rely on any stored label.
        using var photo = Image.Load(Convert.FromBase64String(toy.Photos.Single()), out var format);
        Assert.Equal(JpegFormat.Instance, format);
        Assert.Equal(800, photo.Width);
        Assert.Contains(_factory.Smtp.ReceivedEmail, m => m.Subject == "Novo anúncio de brinquedo - Jalbevan"
            && m.MessageParts[0].BodyData.Contains("Marca &lt;X&gt;"));
    }

    [Fact]
    public async Task PublicListsKeepActiveAdsOfStateAndCityPaged()
    {
        var (state, cities) = await _factory.SeedStateAsync("AM", "Manaus", "Parintins");
        var (_, others) = await _factory.SeedStateAsync("AP", "Macapá");
        // Four diapers go to Manaus. "Removido" is removed below, which leaves A, B and C active
        // there.
        foreach (var title in new[] { "A", "B", "C", "Removido" })
            await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(103, cities[0], title)));
        // Noise ads: a diaper in Parintins, a diaper in Macapá, and toys in Manaus and Macapá, to
        // be filtered out or counted separately.
        await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(103, cities[1])));
        await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(103, others[0])));
        await AdsAsync(s => s.CreateToyAdAsync(Toy(103, cities[0])));
        await AdsAsync(s => s.CreateToyAdAsync(Toy(103, others[0])));
        var removed = (await StoredAdsAsync(103)).Single(a => a.Title == "Removido");
        // Removed through the service, so the row stays with Active false and the public list must
        // skip it.
        await AdsAsync(s => s.RemoveAdAsync(new RemoveAdDTO { AdId = removed.Id, UserId = 103 }));

        // Page 2 of size 2 over the 3 active Manaus diapers (A, B, C) holds only C. This shows
        // that pages start at 1 and that the items keep creation order.
        var diapers = await AdsAsync(s => s.GetPublicDiaperAdsAsync((int)state.Id, (int)cities[0].Id, 2, 2));
        // No city filter. Only the Manaus toy is in state AM, because the Macapá toy is in AP, so
        // the total is 1.
        var toys = await AdsAsync(s => s.GetPublicToyAdsAsync((int)state.Id, null, 1, 10));

        // TotalItems counts every match, not only the items on the returned page.
        Assert.Equal(3, diapers.TotalItems);
        Assert.Equal("C", Assert.Single(diapers.Items).Title);
        Assert.Equal(1, toys.TotalItems);
    }

    [Fact]
    public async Task ToyDetailCarriesPlaceNamesAndUnknownIdThrows()
    {
        var (_, cities) = await _factory.SeedStateAsync("BA", "Salvador");
        await AdsAsync(s => s.CreateToyAdAsync(Toy(104, cities[0])));
        var id = (await StoredAdsAsync(104)).Single().Id;

        var detail = await AdsAsync(s => s.GetAdDetailByIdAsync(id));

        // The detail names the kind "brinquedo", takes the state and city names from the seeded
        // rows, and gives the category as its enum name.
        Assert.Equal(("brinquedo", "Estado BA", "Salvador", "Carrinho"), (detail.Type, detail.State, detail.City, detail.ToyCategory));
        // An id with no ad throws. ThrowsAsync<Exception> requires exactly that type and not a
        // subclass.
        await Assert.ThrowsAsync<Exception>(() => AdsAsync(s => s.GetAdDetailByIdAsync(999999)));
    }

    [Fact]
    public async Task UserListHoldsBothKindsAndOwnDetailIsTheOwnersOnly()
    {
        var (_, cities) = await _factory.SeedStateAsync("CE", "Fortaleza");
        await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(105, cities[0])));
        await AdsAsync(s => s.CreateToyAdAsync(Toy(105, cities[0])));
        // OfType<Toy> finds the toy because Ads returns the concrete subtypes.
        var toyId = (await StoredAdsAsync(105)).OfType<Toy>().Single().Id;

        var list = await AdsAsync(s => s.GetAdsByUserIdAsync(105, 1, 10));
        var own = await AdsAsync(s => s.GetAdDetailsByUserIdAsync(105, toyId));

        // Both kinds count in the owner's list.
        Assert.Equal(2, list.TotalItems);
        Assert.Equal(("brinquedo", "Fortaleza"), (own.Type, own.City));
        // Another user id asking for the same ad gets an exception, so the owner's detail is
        // limited to its owner.
        await Assert.ThrowsAsync<Exception>(() => AdsAsync(s => s.GetAdDetailsByUserIdAsync(106, toyId)));
    }

    [Fact]
    public async Task UpdateIsAppliedRefusedOncePaidAndRejectsBadToyCategory()
    {
        var (_, cities) = await _factory.SeedStateAsync("DF", "Brasília");
        await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(107, cities[0])));
        await AdsAsync(s => s.CreateToyAdAsync(Toy(107, cities[0])));
        var ads = await StoredAdsAsync(107);
        // One update is used for both ads. ToyCategory "Voador" names no enum member.
        var update = new UpdateAdDTO { Title = "Novo título", StateId = cities[0].StateId, CityId = cities[0].Id, ToyCategory = "Voador" };

        // On the diaper (ads[0]) the update succeeds, so the category text is not checked for
        // diapers.
        Assert.True(await AdsAsync(s => s.UpdateAdDetailsByUserIdAsync(107, ads[0].Id, update)));
        Assert.Equal("Novo título", (await StoredAdsAsync(107))[0].Title);
        // On the toy (ads[1]) the same update throws ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => AdsAsync(s => s.UpdateAdDetailsByUserIdAsync(107, ads[1].Id, update)));

        using (var scope = _factory.Services.CreateScope())
        {
            var db = _factory.Get<JalbevanDbContext>(scope);
            // Marks the diaper paid directly in the database, bypassing the service.
            await db.Ads.Where(a => a.Id == ads[0].Id).ExecuteUpdateAsync(u => u.SetProperty(a => a.PaymentMade, true));
        }
        // An update on a paid ad returns false and leaves the earlier title in place.
        Assert.False(await AdsAsync(s => s.UpdateAdDetailsByUserIdAsync(107, ads[0].Id, new UpdateAdDTO { Title = "Outro" })));
        Assert.Equal("Novo título", (await StoredAdsAsync(107))[0].Title);
    }

    [Fact]
    public async Task RemoveIsLogicalWithReasonAndOnlyOnce()
    {
        var (_, cities) = await _factory.SeedStateAsync("ES", "Vitória");
        await AdsAsync(s => s.CreateDiaperAdAsync(Diaper(108, cities[0])));
        // The reason "Trocado" must end up stored on the row.
        var remove = new RemoveAdDTO { AdId = (await StoredAdsAsync(108)).Single().Id, UserId = 108, ClosureReason = "Trocado" };

        Assert.True(await AdsAsync(s => s.RemoveAdAsync(remove)));

        var ad = (await StoredAdsAsync(108)).Single();
        // Removal keeps the row: Active turns false, the reason is stored and the removal time is
        // set.
        Assert.Equal((false, "Trocado"), (ad.Active, ad.ClosureReason));
        Assert.NotNull(ad.DtLogicalDelete);
        // A second removal of the same ad returns false.
        Assert.False(await AdsAsync(s => s.RemoveAdAsync(remove)));
    }
}
