/*
 * Returns every stored state, with no filter.
 */
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Repositories;

public interface IStateRepository
{
    Task<List<State>> GetAllAsync();
}
