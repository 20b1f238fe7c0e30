/*
 * Login that yields null for a wrong password or an unknown e-mail.
 */
using Jalbevan.Domain.DTO.Request;
using Jalbevan.Domain.DTO.Responses;

namespace Jalbevan.Domain.Interfaces.Services;

public interface IAuthService
{
    Task<LoginResponseDTO?> LoginAsync(LoginRequestDTO loginDto);
}
