using Jalbevan.Domain.DTO.Create;
using Jalbevan.Domain.DTO.Request;
using Jalbevan.Domain.Entities;

namespace Jalbevan.Domain.Interfaces.Services;

/// <summary>
/// Sign-up plus the forgot-password and reset flow. The two flow methods report their outcome as a
/// bool.
/// </summary>
public interface IUsersService
{
    Task<Users> CreateUserAsync(CreateUserDTO dto);
    Task<bool> ForgotPasswordAsync(ForgotPasswordDTO dto);
    Task<bool> ResetPasswordAsync(ResetPasswordDTO dto);
}
