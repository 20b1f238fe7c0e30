/*
 * Stores file records and finds them by their Guid key.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IBaseFileRepository
{
    Task AddAsync(BaseFile baseFile);
    Task<BaseFile?> GetByHashNameAsync(Guid hashName);
}
