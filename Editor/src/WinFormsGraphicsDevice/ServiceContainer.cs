/*
 * Maps a service type to one instance for IServiceProvider lookups. An instance is stored under
 * the compile-time type argument T, so it must be fetched with exactly that Type.
 */
using System;
using System.Collections.Generic;

namespace WinFormsGraphicsDevice
{
    /// <summary>
    /// Implements IServiceProvider.
    /// </summary>
    public class ServiceContainer : IServiceProvider
    {
        /// <summary>
        /// Call AddService to populate the service container with the services being provided.
        /// </summary>
        public void AddService<T>(T service)
        {
            // Dictionary.Add throws ArgumentException when a second service is added under a type
            // already present.
            services.Add(typeof(T), service);
        }


        /// <summary>
        /// IServiceProvider.GetService implementation.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object service;
            // A type with nothing registered leaves service as null, so the method returns null
            // rather than throwing.
            services.TryGetValue(serviceType, out service);
            return service;
        }


        Dictionary<Type, object> services = new Dictionary<Type, object>();
    }
}
