/*
 * Sends one message to one address, as plain text or HTML.
 */
namespace Jalbevan.Domain.Interfaces.Services;

public interface IEmailService
{
    Task SendEmailAsync(string to, string subject, string body, bool isHtml);
}
