/*
 * Indexes server program launcher settings 0 to 5. Filename and Arguments match the client
 * launcher's 0 and 1, followed by credentials and WaitForExit.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ServerProgramLauncherSettings
    {
	    Filename = 0,
	    Arguments = 1,
	    Username = 2,
	    Password = 3,
	    Domain = 4,
	    WaitForExit = 5,

    }
}
