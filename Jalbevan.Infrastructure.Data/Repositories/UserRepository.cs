/*
 * User access over the request's shared context. The lookups return null when nothing matches, and
 * AddAsync and Update only stage changes until SaveChangesAsync writes them together.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class UserRepository : IUserRepository
{
    private readonly JalbevanDbContext _context;

    public UserRepository(JalbevanDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Compares the text in the database. Sqlite's default text comparison is case-sensitive, so
    /// the casing of the stored e-mail decides the match.
    /// </summary>
    public Task<Users?> GetByEmailAsync(string email) => _context.Users.FirstOrDefaultAsync(u => u.Email == email);

    public Task<Users?> GetByCpfAsync(string cpf) => _context.Users.FirstOrDefaultAsync(u => u.CPF == cpf);

    public Task<Users?> GetByIdAsync(long id) => _context.Users.FirstOrDefaultAsync(u => u.Id == id);

    public async Task AddAsync(Users user) => await _context.Users.AddAsync(user);

    public void Update(Users user) => _context.Users.Update(user);

    /// <summary>
    /// Writes every change staged on the shared context, including changes staged through other
    /// repositories in the same scope.
    /// </summary>
    public Task SaveChangesAsync() => _context.SaveChangesAsync();
}
