using Solrovia.Unison.Common.Dependency;
using System;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// The driver shell provides the implementing driver an opertunity to customise it's
    /// instance of the driver by providing a customised impementation of this interface to
    /// int main.  It provides a mechanism for commandline processing, override application
    /// wide registrations and a means of runing the driver.
    /// 
    /// Unless specifically required, IDriverBehaviourBuilder.DriverShell(Action&lt;IUnisonDriverShell&gt; handler ) should be preferred to
    /// constructing a new instance of IUnisonDriverShell.
    /// </summary>
    public interface IUnisonDriverShell
    {
        /// <summary>
        /// Arguments passed on the command line
        /// </summary>
        ICommandLineArguments Arguments { get; }

        /// <summary>
        /// Override registrations for entire the app
        /// </summary>
        ITypeDependencyRegister DependencyRegister { get; }

        /// <summary>
        /// Run the driver as configured with the provided commandline arguments
        /// </summary>
        /// <returns>1 for success, 0 for failure</returns>
        int Run();
    }
}
