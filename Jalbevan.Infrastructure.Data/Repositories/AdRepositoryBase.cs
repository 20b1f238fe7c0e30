using Jalbevan.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

/// <summary>
/// What the ad repositories share: the ad services never save, so every write saves itself.
/// </summary>
public abstract class AdRepositoryBase<T> where T : Ad
{
    protected readonly JalbevanDbContext _context;

    protected AdRepositoryBase(JalbevanDbContext context)
    {
        _context = context;
    }

    // Os detalhes leem os nomes do estado e da cidade
    protected IQueryable<T> WithPlaces() => _context.Set<T>().Include(a => a.State).Include(a => a.City);

    protected Task<T?> FindByIdAndUserIdAsync(int adId, long userId) =>
        WithPlaces().FirstOrDefaultAsync(a => a.Id == adId && a.UserId == userId);

    public async Task AddAsync(T ad)
    {
        await _context.Set<T>().AddAsync(ad);
        await _context.SaveChangesAsync();
    }

    public async Task UpdateAsync(T ad)
    {
        _context.Set<T>().Update(ad);
        await _context.SaveChangesAsync();
    }

    public Task<List<T>> GetActiveAdsAsync() => _context.Set<T>().Where(a => a.Active).ToListAsync();

    public Task<T?> GetByIdAsync(int id) => WithPlaces().FirstOrDefaultAsync(a => a.Id == id);
}
