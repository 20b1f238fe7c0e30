/*
 * Result of a successful login. Token is a JWT that carries the e-mail and the user id.
 */
namespace Jalbevan.Domain.DTO.Responses;

public class LoginResponseDTO
{
    public string UserName { get; set; } = string.Empty;
    public long Id { get; set; }
    public string Token { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
}
