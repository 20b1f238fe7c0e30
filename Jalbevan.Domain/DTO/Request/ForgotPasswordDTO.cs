/*
 * Carries the e-mail address that a reset link is requested for.
 */
namespace Jalbevan.Domain.DTO.Request;

public class ForgotPasswordDTO
{
    public string Email { get; set; } = string.Empty;
}
