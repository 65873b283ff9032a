/*
 * Sends an email built from a title, a name and a description, returning a bool synchronously.
 */
namespace FlightsTracker.Services
{
	public interface IMessagingService
	{
		bool SendEmail(string title, string name, string description);
	}
}
