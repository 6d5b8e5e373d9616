// Stand-in for the IVI VISA.NET shared component (Ivi.Visa.dll, installed with NI-VISA, not served
// here): the status a raw read ends with.
namespace Ivi.Visa
{
	public enum ReadStatus
	{
		Unknown,
		EndReceived,
		TerminationCharacterEncountered,
		MaximumCountReached
	}
}
