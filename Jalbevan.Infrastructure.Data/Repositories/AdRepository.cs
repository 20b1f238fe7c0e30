/*
 * Ad access across both kinds. The user list and the owner lookup both load the state and the
 * city, and writes inherit the base's save on every write.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class AdRepository : AdRepositoryBase<Ad>, IAdRepository
{
    public AdRepository(JalbevanDbContext context) : base(context)
    {
    }

    // Fraldas e brinquedos
    public Task<List<Ad>> GetAdsByUserIdAsync(long userId) => WithPlaces().Where(a => a.UserId == userId).ToListAsync();

    /// <summary>
    /// Passes the arguments on in the base's ad-first order. A missing ad or a different owner
    /// yields null.
    /// </summary>
    public Task<Ad?> GetAdByIdAndUserIdAsync(int adId, long userId) => FindByIdAndUserIdAsync(adId, userId);
}
