/*
 * Reset token for one user. The tests show that a second reset with the same token is refused.
 */
namespace Jalbevan.Domain.Entities;

public class PasswordResetToken
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string Token { get; set; } = string.Empty;
    public DateTime ExpirationDate { get; set; }
    public bool Used { get; set; }
}
