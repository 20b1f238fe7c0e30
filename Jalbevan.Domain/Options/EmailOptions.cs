/*
 * SMTP settings bound from the "Email" section. EnableSsl defaults to true, and the tests show
 * that sending then fails against a server that offers no TLS.
 */
namespace Jalbevan.Domain.Options;

public class EmailOptions
{
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; }
    public string User { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string DefaultOriginMail { get; set; } = string.Empty;
    public bool EnableSsl { get; set; } = true;
}
