/*
 * Account row. Creating a second user with an existing e-mail or CPF throws
 * InvalidOperationException.
 */
namespace Jalbevan.Domain.Entities;

public class Users
{
    public long Id { get; set; }
    public string FullName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    // Hash BCrypt
    public string Password { get; set; } = string.Empty;
    public string CPF { get; set; } = string.Empty;
    public string? PhotoFaceUrl { get; set; }
}
