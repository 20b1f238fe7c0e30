/*
 * Reset-token access over the request's shared context. Lookup is by token text, and add and
 * update only stage changes until SaveChangesAsync runs.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class PasswordResetTokenRepository : IPasswordResetTokenRepository
{
    private readonly JalbevanDbContext _context;

    public PasswordResetTokenRepository(JalbevanDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Matches the stored text exactly. A token altered in transit, such as a '+' read back as a
    /// space, finds nothing and returns null.
    /// </summary>
    public Task<PasswordResetToken?> GetByTokenAsync(string token) => _context.PasswordResetTokens.FirstOrDefaultAsync(t => t.Token == token);

    public async Task AddAsync(PasswordResetToken token) => await _context.PasswordResetTokens.AddAsync(token);

    public void Update(PasswordResetToken token) => _context.PasswordResetTokens.Update(token);

    public Task SaveChangesAsync() => _context.SaveChangesAsync();
}
