using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class CityRepository : ICityRepository
{
    private readonly JalbevanDbContext _context;

    public CityRepository(JalbevanDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// An unknown state id yields an empty list, not null. No ordering is applied, so callers sort
    /// the names themselves, as the city test does.
    /// </summary>
    public Task<List<City>> GetByStateIdAsync(long stateId) => _context.Cities.Where(c => c.StateId == stateId).ToListAsync();
}
