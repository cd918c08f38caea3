/*
 * Setup registers the hosted-environment URLs as a singleton, so every resolution of the interface
 * shares one instance.
 */
using UtopiaAPIClient.Classes.Interfaces;
using UtopiaAPIClient.Config;
using Microsoft.Extensions.DependencyInjection;

namespace UtopiaAPIClient.Configuration
{
    public static class DependencyInjection
    {
        public static void Setup(IServiceCollection services)
        {
            services.AddSingleton<IZenvivoHostedEnvironments, ZenvivoHostedEnvironments>();
        }
    }
}
