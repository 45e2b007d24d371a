// Stand-in for the maker's shared dependency injection helpers, which no registry serves: only what this project calls.
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace Sellerix.DIExtensions;

public static class RegistrationExtensions
{
    /// <summary>
    /// Registers every concrete class of T's assembly that implements T, scoped, under each of its
    /// interfaces.
    /// </summary>
    public static void RegisterAllByInterface<T>(this IServiceCollection services)
    {
        var types = typeof(T).Assembly.GetTypes()
            .Where(type => type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type));

        foreach (var type in types)
        {
            foreach (var contract in type.GetInterfaces())
            {
                services.AddScoped(contract, type);
            }
        }
    }
}
