using System;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>A configuration that points at something that is not there, such as a company file gone from the library.</summary>
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string message) : base(message)
        {
        }
    }
}
