/*
 * Toy ads through the shared base. Its own method only passes the arguments on in the base's
 * ad-first order.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class ToyRepository : AdRepositoryBase<Toy>, IToyRepository
{
    public ToyRepository(JalbevanDbContext context) : base(context)
    {
    }

    public Task<Toy?> GetByIdAndUserIdAsync(long userId, int adId) => FindByIdAndUserIdAsync(adId, userId);
}
