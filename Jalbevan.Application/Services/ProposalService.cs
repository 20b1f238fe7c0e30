/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace Jalbevan.Application.Services;

internal class ProposalService
{
	public ProposalService()
	{
	}
}
