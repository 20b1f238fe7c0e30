/*
 * Sign-up input. The plain Password is stored as a BCrypt hash, as the tests verify.
 */
namespace Jalbevan.Domain.DTO.Create;

public class CreateUserDTO
{
    public string FullName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string CPF { get; set; } = string.Empty;
    public string? PhotoFaceUrl { get; set; }
}
