using System.Linq;
using Autofac;

namespace JalleVia
{
    /// <summary>
    /// The app's container over Autofac: services are registered by interface, the view models by
    /// their own type (NugetNavigation resolves them by type), then the container is built once.
    /// </summary>
    public class ServiceLocator
    {
        public static ServiceLocator Instance { get; } = new ServiceLocator();

        readonly ContainerBuilder builder = new ContainerBuilder();

        public IContainer Container { get; private set; }

        public bool Built => Container != null;

        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            builder.RegisterType<TImplementation>().As<TInterface>();
        }

        /// <summary>Registers every view model class of the app: those the navigation places on pages.</summary>
        public void RegisterViewModels()
        {
            var viewModels = typeof(ServiceLocator).Assembly.GetTypes()
                .Where(t => typeof(NugetNavigation.Mvvm.AbstractViewModel).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .ToArray();
            builder.RegisterTypes(viewModels).AsSelf();
        }

        public void Build()
        {
            Container = builder.Build();
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }
    }
}
