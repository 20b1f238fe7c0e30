/*
 * Implements IToyService with nothing but an empty parameterless constructor.
 */
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services;

public class ToyService : IToyService
{
	public ToyService()
	{
	}
}
