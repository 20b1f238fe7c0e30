/*
 * Logs users in by email and password and issues a signed JWT. LoginAsync finds the user and
 * checks the BCrypt hash, and only on success calls GenerateJwtToken. GenerateJwtToken reads the
 * signing key, issuer and audience from configuration on every call.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Jalbevan.Application.Helpers;
using Jalbevan.Domain.DTO.Request;
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services
{
    public class AuthService : IAuthService
    {
        private readonly IUserRepository _userRepository;
        private readonly IConfiguration _configuration;

        public AuthService(IUserRepository userRepository, IConfiguration configuration)
        {
            _userRepository = userRepository;
            _configuration = configuration;
        }

        /// <summary>
        /// Returns null both for an unknown email and for a wrong password, so the caller cannot
        /// tell the two cases apart.
        /// </summary>
        public async Task<LoginResponseDTO?> LoginAsync(LoginRequestDTO loginDto)
        {
            var user = await _userRepository.GetByEmailAsync(loginDto.Email);

            // Verify checks the plain password against the stored BCrypt hash. The null check runs
            // first, so a missing user is never dereferenced.
            if (user == null || !BCrypt.Net.BCrypt.Verify(loginDto.Password, user.Password))
            {
                return null; // usuário ou senha inválidos
            }

            // Gerar JWT
            var token = GenerateJwtToken(user);

            return new LoginResponseDTO
            {
                UserName = user.FullName,
                Id = user.Id,
                Token = token,
                Email = user.Email
            };
        }
        /// <summary>
        /// Builds a token signed with HMAC-SHA256, using the UTF-8 bytes of the Jwt:Key setting as
        /// the shared secret.
        /// </summary>
        private string GenerateJwtToken(Users user)
        {
            var key = new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(
                Encoding.UTF8.GetBytes(_configuration["Jwt:Key"]));

            var creds = new Microsoft.IdentityModel.Tokens.SigningCredentials(
                key, Microsoft.IdentityModel.Tokens.SecurityAlgorithms.HmacSha256);

            // The subject is the email, the jti is a new GUID for each token, and the custom
            // userId claim carries the numeric id as a string.
            var claims = new[]
            {
                new Claim(JwtRegisteredClaimNames.Sub, user.Email), // normalmente Sub = Email
                new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString()), // ID único do token
                new Claim("userId", user.Id.ToString())
            };

            var issuer = _configuration["Jwt:Issuer"];
            var audience = _configuration["Jwt:Audience"];

            // The token expires four hours after it is issued, measured in UTC.
            var token = new JwtSecurityToken(
                issuer: issuer,
                audience: audience,
                claims: claims,
                expires: DateTime.UtcNow.AddHours(4),
                signingCredentials: creds);

            // Writes the token in its compact serialized form.
            return new JwtSecurityTokenHandler().WriteToken(token);
        }


    }
}
