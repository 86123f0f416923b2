using System.ServiceProcess;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// Controls a Windows service by its name.
    /// </summary>
    public interface IServiceController
    {
        ServiceControllerStatus GetStatus(string serviceName);
        void Start(string serviceName);
        void Stop(string serviceName);
    }
}
