/*
 * Diaper-only ad access. GetByIdAndUserIdAsync takes the user id first, which is the reverse of
 * IAdRepository's order.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IDiaperRepository
{
    Task AddAsync(Diaper diaper);
    Task UpdateAsync(Diaper diaper);
    Task<List<Diaper>> GetActiveAdsAsync();
    Task<Diaper?> GetByIdAsync(int id);
    Task<Diaper?> GetByIdAndUserIdAsync(long userId, int adId);
}
