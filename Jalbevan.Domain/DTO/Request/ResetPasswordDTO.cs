/*
 * Pairs the token from the reset link with the new password.
 */
namespace Jalbevan.Domain.DTO.Request;

public class ResetPasswordDTO
{
    public string Token { get; set; } = string.Empty;
    public string NewPassword { get; set; } = string.Empty;
}
