/*
 * Token lookups. AddAsync and Update only stage changes, and SaveChangesAsync writes them.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IPasswordResetTokenRepository
{
    Task<PasswordResetToken?> GetByTokenAsync(string token);
    Task AddAsync(PasswordResetToken token);
    void Update(PasswordResetToken token);
    Task SaveChangesAsync();
}
