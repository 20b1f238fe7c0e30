/*
 * Sends one email per call through MailKit. It builds a MIME message with a single recipient and
 * an HTML or plain-text body. It then opens a new SMTP connection on port 587 upgraded with
 * STARTTLS and authenticates with the user and password from EmailOptions. It sends the message
 * and disconnects. The sender and host are fixed in code, not read from options.
 */
using Microsoft.Extensions.Options;
using MimeKit;
using Jalbevan.Domain.Interfaces.Services;
using Jalbevan.Domain.Options;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace Jalbevan.Application.Services;

public class EmailService : IEmailService
{
    private readonly EmailOptions _emailConfig;

    public EmailService(IOptions<EmailOptions> emailConfig)
    {
        _emailConfig = emailConfig.Value;
    }

    public async Task SendEmailAsync(string to, string subject, string body, bool isHtml)
    {
        var message = new MimeMessage();
        message.From.Add(new MailboxAddress("Jalbevan", "seuemail@dominio.com"));
        // The display name is empty, so only the address appears.
        message.To.Add(new MailboxAddress("", to));
        message.Subject = subject;

        if (isHtml)
        {
            message.Body = new TextPart("html") { Text = body };
        }
        else
        {
            message.Body = new TextPart("plain") { Text = body };
        }

        using var client = new SmtpClient();

        await client.ConnectAsync("smtpout.secureserver.net", 587, SecureSocketOptions.StartTls);
        await client.AuthenticateAsync(_emailConfig.User, _emailConfig.Password);
        await client.SendAsync(message);
        // Passing true sends QUIT before closing. The using declaration still disposes the client
        // if an earlier step throws.
        await client.DisconnectAsync(true);
    }
}
