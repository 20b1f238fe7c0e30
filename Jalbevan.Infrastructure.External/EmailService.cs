/*
 * Sends mail over SMTP with System.Net.Mail, using host, port, credentials and sender address from
 * EmailOptions, and builds the HTML scheduling receipt such mail can carry. Each send method makes
 * its own SmtpClient and MailMessage, disposes the message in a finally block, and logs then
 * rethrows an SmtpException. The HTML sender first loads the logo through GetBrandImageAsBytes and
 * can embed it inline by content id. HtmlSchedulingReceipt only returns markup and sends nothing;
 * it uses the DateTimeExtensions.CalculateAge method declared at the end.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Net;
using System.Net.Mail;
using Jalbevan.Domain.Interfaces.Services;
using Jalbevan.Domain.Options;

namespace Jalbevan.Infrastructure.External
{
  internal class EmailService : IEmailService
  {
    private readonly EmailOptions _emailOptions;
    private readonly ILogger<EmailService> _logger;
    private readonly IHostEnvironment environment;
    
    public EmailService(
      IOptions<EmailOptions> emailOptions,
      ILogger<EmailService> logger,
      IHostEnvironment environment)
      {      
        // The options value is taken once here, so every send from this instance uses these
        // settings.
        _emailOptions = emailOptions.Value;
        _logger = logger;
        this.environment = environment;
      }
    public async Task SendEmailAsync(string toEmail, string subject, string body, bool isHtml = false)
    {      
      using SmtpClient? smtpClient = new SmtpClient(_emailOptions.Host, _emailOptions.Port)
      {
        UseDefaultCredentials = false,
        Credentials = new NetworkCredential(_emailOptions.User, _emailOptions.Password),
        EnableSsl = _emailOptions.EnableSsl,
        Timeout = 5000
      };

      MailMessage? message = new MailMessage
      {
        From = new MailAddress(_emailOptions.DefaultOriginMail),
      };

      // MailAddressCollection.Add parses the address, so a malformed toEmail throws
      // FormatException before the try block and is not logged.
      message.To.Add(toEmail);
      message.Subject = subject;
      message.Body = body;
      message.IsBodyHtml = isHtml;

      try
      {
        // Only SmtpException is logged here; any other exception propagates unlogged, and the
        // message is disposed in either case.
        await smtpClient.SendMailAsync(message);
      }
      catch(SmtpException ex)
      {
        _logger.LogError("[ERROS TO SEND EMAIL] [DESTINATION]: "+toEmail, ex);
        throw ex;
      }
      finally{
        message.Dispose();
      }
    }

    /// <summary>
    /// The logo is read before anything else, whatever hasBrandImg is, so a missing file ends the
    /// call with FileNotFoundException before any SMTP work.
    /// </summary>
    public async Task SendEmailHtmlAsync(string toEmail, string subject, string htmlBody,  bool hasBrandImg = false)
    {
      byte[]? imgBytes = await GetBrandImageAsBytes();

      using SmtpClient? smtpClient = new SmtpClient(_emailOptions.Host, _emailOptions.Port)
      {
        UseDefaultCredentials = false,
        Credentials = new NetworkCredential(_emailOptions.User, _emailOptions.Password),
        EnableSsl = true,
        Timeout = 10000
      };
      // The stream must stay open until the send finishes, because the linked resource reads the
      // image from it.
      using (var stream = new MemoryStream(imgBytes))
      {
        MailMessage? message = new MailMessage
        {
          From = new MailAddress(_emailOptions.DefaultOriginMail),
        };

        message.To.Add(toEmail);
        message.Subject = subject;
        message.IsBodyHtml = true; // Habilitar HTML no corpo do e-mail

        var resource = new LinkedResource(stream, "image/png")
        {
          ContentId = Guid.NewGuid().ToString().Replace("-", "")
        };

        if(hasBrandImg)
        {
          // The template must contain the literal token cid:YourLogoId; it becomes cid:<generated
          // id>, so the img source points at the attached logo. Without the token the logo travels
          // with the HTML view but nothing references it.
          htmlBody = htmlBody.Replace("cid:YourLogoId", "cid:" + resource.ContentId);
          // A null encoding leaves the choice of character set to the framework.
          AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlBody, null, "text/html");
          htmlView.LinkedResources.Add(resource);
          message.AlternateViews.Add(htmlView);
        }
        else
        {
          // Corpo HTML
          message.Body = htmlBody;
        }      
        try
        {
          await smtpClient.SendMailAsync(message);
        }
        catch(SmtpException ex)
        {
          _logger.LogError("[ERROS TO SEND EMAIL] [DESTINATION]: "+ toEmail, ex);
          throw ex;
        }
        finally{
          message.Dispose();
        }

      }
    }

    public async Task<byte[]> GetBrandImageAsBytes()
    {
      // The logo is resolved against the host's content root, as Assets/logo.png.
      string? imagePath = Path.Combine(environment.ContentRootPath,"Assets", "logo.png");
      if (!File.Exists(imagePath))
      {
          throw new FileNotFoundException("Image not found.");
      }

      // Lê o arquivo como um array de bytes
      return await File.ReadAllBytesAsync(imagePath);
    }    

    public string HtmlSchedulingReceipt(string clientName, string clientPhone, DateTime clientBirthDate, string clientEmail, string professionalName, string serviceName, string datetimeSchedule, Guid scheduleId)
    {
      var age = clientBirthDate.CalculateAge();
      // In this interpolated verbatim string the CSS braces are doubled to stay literal and quotes
      // are doubled to stay inside the string.
      string? html = @$"<!DOCTYPE html>
<html lang=""pt-BR"">
<head>
    <meta charset=""UTF-8"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Comprovante de Agendamento</title>
    <style>
        body {{
            font-family: Arial, sans-serif;
            background-color: #f4f4f4;
            padding: 20px;
        }}
        
        .comprovante {{
            width: 600px;
            background-color: white;
            margin: 0 auto;
            padding: 20px;
            border-radius: 5px;
            position: relative;
            border: 1px solid #ddd;
        }}
        
        .comprovante h2 {{
            text-align: center;
            color: #333;
        }}
        
        .comprovante .info {{
            margin-bottom: 10px;
        }}

        .comprovante .info strong {{
            display: inline-block;
            width: 180px;
        }}
        
        /* Efeito de borda serrilhada */
        .comprovante:before, .comprovante:after {{
            content: """";
            position: absolute;
            top: 0;
            left: 0;
            width: 100%;
            height: 10px;
            background-image: url('https://assets.example/images/serra.gif');
            background-repeat: repeat-x;
        }}

        .comprovante:after {{
            top: auto;
            bottom: 0;
        }}
        /* Estilos do rodapé */
        footer {{
            text-align: center;
            margin-top: 20px;
            padding: 10px;
            font-size: 14px;
            color: #666;
            border-top: 1px solid #ddd;
        }}

        footer a {{
            color: #0073e6;
            text-decoration: none;
        }}

        footer a:hover {{
            text-decoration: underline;
        }}
    </style>
</head>";
// Caller-supplied text is HTML-encoded before insertion; age, the dd/MM/yyyy birth date and the
// schedule id are formatted by the code and inserted unencoded.
html += $@"<body>

    <div class=""comprovante"">
        <h2>Comprovante de Agendamento</h2>
        <div class=""info"">
            <strong>Nome do Beneficiário:</strong> {WebUtility.HtmlEncode(clientName)}
        </div>
        <div class=""info"">
            <strong>Telefone do Beneficiário:</strong> {WebUtility.HtmlEncode(clientPhone)}
        </div>        
        <div class=""info"">
            <strong>Email do Beneficiário:</strong> {WebUtility.HtmlEncode(clientEmail)}
        </div>
        <div class=""info"">
            <strong>Idade do Beneficiário :</strong> {age.ToString()} anos - {(clientBirthDate.ToString("dd/MM/yyyy"))}
        </div>
        <div class=""info"">
            <strong>Nome do Profissional:</strong> Dr(a). {WebUtility.HtmlEncode(professionalName)}
        </div>
        <div class=""info"">
            <strong>Serviço:</strong> {WebUtility.HtmlEncode(serviceName)}
        </div>
        <div class=""info"">
            <strong>Horário Agendado:</strong> {WebUtility.HtmlEncode(datetimeSchedule)}
        </div>
        <div class=""info"">
            <strong>Hash do Agendamento:</strong> {scheduleId.ToString()}
        </div>
    </div>
 <footer>
        <p>Este agendamento foi criado por uma aplicação da <a href=""https://www.vitalis-softworks.example/"" target=""_blank"">Vitalis Softworks (VSW)</a>.</p>
        <p>&copy; 2024 Vitalis Softworks. Todos os direitos reservados.</p>
    </footer>
</body>
</html>
";       
        return html;
    }
  }

  public static class DateTimeExtensions
  {
      /// <summary>
      /// Counts full years from birthDate to today. For someone born in June and checked in March
      /// 24 calendar years later, 24 is first computed, but the birthday lies after today moved
      /// back 24 years, so the result is 23.
      /// </summary>
      public static int CalculateAge(this DateTime birthDate)
      {
          // DateTime.Today is local time, so the result depends on the server's time zone.
          DateTime today = DateTime.Today;
          int age = today.Year - birthDate.Year;

          // Verifica se o aniversário ainda não aconteceu neste ano
          if (birthDate.Date > today.AddYears(-age))
          {
              age--;
          }

          return age;
      }
  }
}
