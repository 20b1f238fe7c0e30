/*
 * Returns all stored states as DTOs.
 */
using Jalbevan.Domain.DTO.Responses;

namespace Jalbevan.Domain.Interfaces.Services;

public interface IStateService
{
    Task<List<StateDTO>> GetAllStatesAsync();
}
