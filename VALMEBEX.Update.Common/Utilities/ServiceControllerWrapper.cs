using System.ServiceProcess;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// Asks the Windows service manager anew on each call, so a status is never stale. A service
    /// that is not installed throws InvalidOperationException.
    /// </summary>
    public class ServiceControllerWrapper : IServiceController
    {
        public ServiceControllerStatus GetStatus(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                return controller.Status;
            }
        }

        public void Start(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                controller.Start();
            }
        }

        public void Stop(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                controller.Stop();
            }
        }
    }
}
