/*
 * Serves one GET endpoint that returns whatever the state service yields, wrapped in a 200
 * response.
 */
using Jalbevan.Domain.Interfaces.Services;
using Microsoft.AspNetCore.Mvc;
namespace Jalbevan.API.Controller;

[ApiController]
[Route("api/[controller]")]
public class StateController : ControllerBase
{
    private readonly IStateService _service;

    public StateController(IStateService service)
    {
        _service = service;
    }

    [HttpGet]
    public async Task<IActionResult> GetAllStates()
    {
        var states = await _service.GetAllStatesAsync();
        // The collection is returned as-is, with no filtering or paging applied here.
        return Ok(states);
    }
}
