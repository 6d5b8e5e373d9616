// Stand-in for NI-VISA .NET (NationalInstruments.Visa.dll, Windows only, not served here): the
// resource manager that opens sessions by resource name. A plain simulation: every resource is an
// instrument whose output is looped back to its input.
namespace NationalInstruments.Visa
{
	public class ResourceManager
	{
		public MessageBasedSession Open(string resourceName) => new MessageBasedSession(resourceName);
	}
}
