/*
 * Loads every state, unfiltered and unordered. The list is empty when no states are stored.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class StateRepository : IStateRepository
{
    private readonly JalbevanDbContext _context;

    public StateRepository(JalbevanDbContext context)
    {
        _context = context;
    }

    public Task<List<State>> GetAllAsync() => _context.States.ToListAsync();
}
