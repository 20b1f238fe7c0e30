/*
 * Declares no members. Toy ads go through IAdService.
 */
namespace Jalbevan.Domain.Interfaces.Services;

public interface IToyService
{
}
