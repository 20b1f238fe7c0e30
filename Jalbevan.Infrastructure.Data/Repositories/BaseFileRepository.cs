/*
 * File records keyed by the Guid that also names the stored object. The lookup returns null for an
 * unknown key.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data.Repositories;

public class BaseFileRepository : IBaseFileRepository
{
    private readonly JalbevanDbContext _context;

    public BaseFileRepository(JalbevanDbContext context)
    {
        _context = context;
    }

    // O serviço não salva: o registro é gravado aqui
    public async Task AddAsync(BaseFile baseFile)
    {
        await _context.BaseFiles.AddAsync(baseFile);
        // Commits at once, so the record is stored before the caller goes on, even if the caller
        // later fails.
        await _context.SaveChangesAsync();
    }

    public Task<BaseFile?> GetByHashNameAsync(Guid hashName) => _context.BaseFiles.FirstOrDefaultAsync(f => f.HashName == hashName);
}
