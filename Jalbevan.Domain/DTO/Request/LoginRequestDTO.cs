/*
 * The e-mail and plain password sent to log in.
 */
namespace Jalbevan.Domain.DTO.Request;

public class LoginRequestDTO
{
    public string Email { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
