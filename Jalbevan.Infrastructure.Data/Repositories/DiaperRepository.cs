/*
 * Diaper ads through the shared base. Its own method only passes the arguments on in the base's
 * ad-first order.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class DiaperRepository : AdRepositoryBase<Diaper>, IDiaperRepository
{
    public DiaperRepository(JalbevanDbContext context) : base(context)
    {
    }

    public Task<Diaper?> GetByIdAndUserIdAsync(long userId, int adId) => FindByIdAndUserIdAsync(adId, userId);
}
