// Zastępnik modułów startowych i rejestracji IoC frameworka ICE.Infrastructure (niedostępnego): przekazuje do IServiceCollection.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using ICE.Infrastructure.IoC;

namespace ICE.Infrastructure
{
    public abstract class StartupModuleBase
    {
        public abstract void Configure(IRegistrationBuilder builder);
    }
}

namespace ICE.Infrastructure.IoC
{
    public interface IRegistrationBuilder
    {
        Registration Register<T>() where T : class;
        void RegisterCommandHandlersFromAssembly(Assembly assembly);
    }

    public class RegistrationBuilder : IRegistrationBuilder
    {
        private readonly IServiceCollection _services;

        public RegistrationBuilder(IServiceCollection services)
        {
            _services = services;
        }

        public Registration Register<T>() where T : class
        {
            return new Registration(_services, typeof(T));
        }

        /// <summary>
        /// Zastępnik nie ma szyny poleceń, więc nie rejestruje żadnych handlerów
        /// </summary>
        public void RegisterCommandHandlersFromAssembly(Assembly assembly)
        {
        }
    }

    public class Registration
    {
        private readonly IServiceCollection _services;
        private readonly Type _implementation;
        private Type _service;

        public Registration(IServiceCollection services, Type implementation)
        {
            _services = services;
            _implementation = implementation;
            _service = implementation;
        }

        public Registration As<TService>()
        {
            _service = typeof(TService);
            return this;
        }

        public void Singleton()
        {
            _services.AddSingleton(_service, _implementation);
        }
    }
}
