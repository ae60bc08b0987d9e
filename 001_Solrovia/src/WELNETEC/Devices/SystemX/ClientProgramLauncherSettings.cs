/*
 * Indexes the client program launcher settings; 2 has no member, so Embedd is 3.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ClientProgramLauncherSettings
    {
	    Filename = 0,
	    Arguments = 1,
	    Embedd = 3,
    }
}
