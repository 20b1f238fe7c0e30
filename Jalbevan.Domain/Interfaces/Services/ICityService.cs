/*
 * Returns the cities of one state as DTOs.
 */
using Jalbevan.Domain.DTO.Responses;

namespace Jalbevan.Domain.Interfaces.Services;

public interface ICityService
{
    Task<List<CityDTO>> GetCitiesByStateIdAsync(long stateId);
}
