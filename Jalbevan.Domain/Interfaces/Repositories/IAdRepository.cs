/*
 * Reads and updates ads of either kind through the shared Ad base type.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IAdRepository
{
    Task UpdateAsync(Ad ad);
    Task<List<Ad>> GetAdsByUserIdAsync(long userId);
    Task<Ad?> GetAdByIdAndUserIdAsync(int adId, long userId);
}
