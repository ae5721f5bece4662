/*
 * Holds an ILogger for derived services, falling back to an AppCenterLogger when the constructor
 * receives null or nothing.
 */
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Services;

namespace ZalnoZo.XForms.Services
{
    public class BaseService
    {
        private readonly ILogger Logger;


        public BaseService(ILogger logger = null)
        {
            Logger = logger ?? new AppCenterLogger();
        }

    }
}
