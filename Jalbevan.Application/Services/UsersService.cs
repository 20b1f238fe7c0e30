/*
 * Handles user sign-up and password recovery. Sign-up rejects a duplicate email or CPF, stores a
 * BCrypt hash instead of the password, saves the user and emails an administrator notice.
 * Forgot-password stores a random token valid for one hour and mails the user a link that carries
 * it. Reset-password accepts that token once, rehashes the new password and marks the token used.
 */
using System.Net;
using Jalbevan.Domain.DTO.Create;
using Jalbevan.Domain.DTO.Request;
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services;

public class UsersService : IUsersService
{
    private readonly IUserRepository _repository;
    private readonly IPasswordResetTokenRepository _passwordTokenRepository;
    private readonly IEmailService _emailService;

    public UsersService(IUserRepository repository, IPasswordResetTokenRepository passwordTokenRepository, IEmailService emailService)
    {
        _repository = repository;
        _passwordTokenRepository = passwordTokenRepository;
        _emailService = emailService;
    }

    public async Task<Users> CreateUserAsync(CreateUserDTO dto)
    {
        // Email is checked before CPF, so input that duplicates both reports the email conflict.
        var existing = await _repository.GetByEmailAsync(dto.Email);
        if (existing != null)
            throw new InvalidOperationException("Já existe um usuário com este e-mail.");

        var existingCpf = await _repository.GetByCpfAsync(dto.CPF);
        if (existingCpf != null)
            throw new InvalidOperationException("Já existe um usuário com este CPF.");

        var hash = BCrypt.Net.BCrypt.HashPassword(dto.Password);

        var user = new Users
        {
            FullName = dto.FullName,
            Email = dto.Email,
            Password = hash,
            CPF = dto.CPF,
            PhotoFaceUrl = dto.PhotoFaceUrl
        };

        await _repository.AddAsync(user);
        await _repository.SaveChangesAsync();

        // Each field is HTML-encoded because the body is sent as HTML.
        var body = $@"
                <h2>Novo usuário cadastrado no Jalbevan</h2>
                <p><strong>Nome:</strong> {WebUtility.HtmlEncode(user.FullName)}</p>
                <p><strong>Email:</strong> {WebUtility.HtmlEncode(user.Email)}</p>
                <p><strong>CPF:</strong> {WebUtility.HtmlEncode(user.CPF)}</p>
            ";

        // The notice is sent after the save, so a sending failure reaches the caller even though
        // the user is already stored.
        await _emailService.SendEmailAsync(
            to: "admin@notify.example",
            subject: "Novo usuário cadastrado - Jalbevan",
            body: body,
            isHtml: true);

        return user;
    }

    public async Task<bool> ForgotPasswordAsync(ForgotPasswordDTO dto)
    {
        var user = await _repository.GetByEmailAsync(dto.Email);
        // An unknown email returns false without storing a token or sending mail.
        if (user == null)
            return false;

        // Gerar token
        var token = Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));

        // The 32 random bytes encode to 44 base64 characters, which may include +, / and =, so the
        // link escapes the token. The expiry is in UTC to match the check in ResetPasswordAsync.
        var resetToken = new PasswordResetToken
        {
            UserId = user.Id,
            Token = token,
            ExpirationDate = DateTime.UtcNow.AddHours(1),
            Used = false
        };

        await _passwordTokenRepository.AddAsync(resetToken);
        await _passwordTokenRepository.SaveChangesAsync();

        // Construir link
        var resetLink = $"https://app.example/reset-password?token={Uri.EscapeDataString(token)}";

        // Exemplo simples HTML
        var body = "<p>Olá,</p>" +
                   "<p>Clique no link abaixo para redefinir sua senha:</p>" +
                   $"<p><a href='{resetLink}'>Redefinir Senha</a></p>";

        await _emailService.SendEmailAsync(
            to: user.Email,
            subject: "Redefinição de senha - Jalbevan",
            body: body,
            isHtml: true);

        return true;
    }

    public async Task<bool> ResetPasswordAsync(ResetPasswordDTO dto)
    {
        var tokenEntity = await _passwordTokenRepository.GetByTokenAsync(dto.Token);
        // A missing, used or expired token all return false, the same result as a missing user.
        if (tokenEntity == null || tokenEntity.Used || tokenEntity.ExpirationDate < DateTime.UtcNow)
            return false;

        var user = await _repository.GetByIdAsync(tokenEntity.UserId);
        if (user == null)
            return false;

        user.Password = BCrypt.Net.BCrypt.HashPassword(dto.NewPassword);
        // Marking the token used stops the same link from resetting the password again.
        tokenEntity.Used = true;

        _repository.Update(user);
        _passwordTokenRepository.Update(tokenEntity);

        await _repository.SaveChangesAsync();
        await _passwordTokenRepository.SaveChangesAsync();

        return true;
    }
}
