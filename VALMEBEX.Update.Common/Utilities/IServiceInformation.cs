namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// What the service manager knows of an installed Windows service.
    /// </summary>
    public interface IServiceInformation
    {
        bool Exists(string serviceName);

        /// <summary>
        /// The full path of the service's executable, or null when the service is not installed.
        /// </summary>
        string GetExecutablePath(string serviceName);
    }
}
