/*
 * Exposes two POST endpoints that pass the JSON body straight to the users service and turn its
 * boolean result into an HTTP status with a fixed Portuguese message.
 */
using Jalbevan.Domain.DTO.Request;
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.Interfaces.Services;
using Microsoft.AspNetCore.Mvc;
namespace Jalbevan.API.Controller
{
    [ApiController]
    [Route("api/[controller]")]
    public class PasswordController : ControllerBase
    {
        private readonly IUsersService _service;

        public PasswordController(IUsersService service)
        {
            _service = service;
        }

        [HttpPost("forgot")]
        public async Task<IActionResult> ForgotPassword([FromBody] ForgotPasswordDTO dto)
        {
            var result = await _service.ForgotPasswordAsync(dto);
            // A false result from the service always becomes 404, so callers cannot tell other
            // failure reasons apart.
            if (!result) return NotFound("Usuário não encontrado");

            return Ok("Token enviado para o e-mail");
        }

        [HttpPost("reset")]
        public async Task<IActionResult> ResetPassword([FromBody] ResetPasswordDTO dto)
        {
            var result = await _service.ResetPasswordAsync(dto);
            // Any false result here becomes 400 with the same message, whatever caused it inside
            // the service.
            if (!result) return BadRequest("Token inválido ou expirado");

            return Ok("Senha alterada com sucesso");
        }
    }
}
