/*
 * Lists the cities that belong to one state.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface ICityRepository
{
    Task<List<City>> GetByStateIdAsync(long stateId);
}
