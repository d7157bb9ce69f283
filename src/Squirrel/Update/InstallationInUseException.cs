using System;

namespace Squirrel.Update
{
    /// <summary>
    /// Thrown before anything is written while the app being installed is running.
    /// </summary>
    public class InstallationInUseException : Exception
    {
        public InstallationInUseException(string message) : base(message)
        {
        }
    }
}
