/*
 * Returns the states from the repository as StateDTOs carrying Id, Name and UF. The entities are
 * projected in memory, so callers never receive domain objects.
 */
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services;

public class StateService : IStateService
{
    private readonly IStateRepository _repository;

    public StateService(IStateRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<StateDTO>> GetAllStatesAsync()
    {
        var states = await _repository.GetAllAsync();
        return states.Select(s => new StateDTO { Id = s.Id, Name = s.Name, UF = s.UF }).ToList();
    }
}
