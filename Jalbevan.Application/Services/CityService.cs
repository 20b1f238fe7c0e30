/*
 * Returns the cities of a state as CityDTOs carrying only Id and Name. The repository result for
 * the given state id is projected in memory, so callers never receive entities.
 */
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services;

public class CityService : ICityService
{
    private readonly ICityRepository _repository;

    public CityService(ICityRepository repository)
    {
        _repository = repository;
    }

    public async Task<List<CityDTO>> GetCitiesByStateIdAsync(long stateId)
    {
        var cities = await _repository.GetByStateIdAsync(stateId);
        return cities.Select(c => new CityDTO { Id = c.Id, Name = c.Name }).ToList();
    }
}
