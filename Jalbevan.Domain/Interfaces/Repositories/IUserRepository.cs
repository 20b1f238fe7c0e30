/*
 * User lookups by e-mail, CPF or id. AddAsync and Update only stage changes, and SaveChangesAsync
 * writes them.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IUserRepository
{
    Task<Users?> GetByEmailAsync(string email);
    Task<Users?> GetByCpfAsync(string cpf);
    Task<Users?> GetByIdAsync(long id);
    Task AddAsync(Users user);
    void Update(Users user);
    Task SaveChangesAsync();
}
