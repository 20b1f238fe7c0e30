/*
 * Toy-only ad access, shaped like the diaper repository, with the user id before the ad id.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IToyRepository
{
    Task AddAsync(Toy toy);
    Task UpdateAsync(Toy toy);
    Task<List<Toy>> GetActiveAdsAsync();
    Task<Toy?> GetByIdAsync(int id);
    Task<Toy?> GetByIdAndUserIdAsync(long userId, int adId);
}
