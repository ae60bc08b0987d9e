/*
 * Registers Unison logging providers (UDP, file and the built-in debug provider) on an
 * ILoggingBuilder. Each Add method first runs AddCommonServices, which binds logging
 * configuration, registers shared filter, factory and target singletons, lowers the builder
 * minimum to Trace and registers one keyed ILogger per UnisonLogCategory. It then attaches that
 * provider's filter from the shared UnisonLogFilterProvider instance. The configure overloads run
 * the plain method first, so the delegate applies after configuration binding.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Configuration;
using Microsoft.Extensions.Logging.Debug;
using Solrovia.Unison.Common.Logging.Extensions;
using Solrovia.Unison.Common.Logging.UnisonFileLogger;
using Solrovia.Unison.Common.Logging.UnisonUdpLogger;
using System;
using System.Linq;

namespace Solrovia.Unison.Common.Logging
{
    public static class LoggingBuilderExtensions
    {
        public static ILoggingBuilder AddUnisonUdpLogger(this ILoggingBuilder builder)
        {
            builder.AddCommonServices();

            // The per-provider filter decides what this provider writes, because the builder-wide
            // minimum is Trace and drops nothing first.
            builder.AddFilter<UnisonUdpLoggerProvider>(UnisonLogFilterProvider.Instance.GetUnisonFilter<UnisonUdpLoggerProvider>());
            // TryAddEnumerable skips the registration if this provider implementation is already
            // registered, so calling this twice does not add a second UDP provider.
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, UnisonUdpLoggerProvider>());

            // Binds the provider's section of the logging configuration to the
            // UnisonUdpLoggerConfiguration options.
            LoggerProviderOptions.RegisterProviderOptions<UnisonUdpLoggerConfiguration, UnisonUdpLoggerProvider>(builder.Services);

            return builder;
        }

        public static ILoggingBuilder AddUnisonUdpLogger(this ILoggingBuilder builder, Action<UnisonUdpLoggerConfiguration> configure)
        {
            builder.AddUnisonUdpLogger();
            // Options configure actions run in registration order, so this delegate runs after the
            // configuration binding and its values win.
            builder.Services.Configure(configure);

            return builder;
        }

        public static ILoggingBuilder AddUnisonFileLogger(this ILoggingBuilder builder)
        {
            builder.AddCommonServices();

            builder.AddFilter<UnisonFileLoggerProvider>(UnisonLogFilterProvider.Instance.GetUnisonFilter<UnisonFileLoggerProvider>());
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, UnisonFileLoggerProvider>());

            LoggerProviderOptions.RegisterProviderOptions<UnisonFileLoggerConfiguration, UnisonFileLoggerProvider>(builder.Services);

            return builder;
        }

        public static ILoggingBuilder AddUnisonFileLogger(this ILoggingBuilder builder, Action<UnisonFileLoggerConfiguration> configure)
        {
            builder.AddUnisonFileLogger();
            builder.Services.Configure(configure);

            return builder;
        }

        public static ILoggingBuilder AddUnisonDebugLogger(this ILoggingBuilder builder)
        {
            builder.AddCommonServices();

            builder.AddDebug();
            builder.AddFilter<DebugLoggerProvider>(UnisonLogFilterProvider.Instance.GetUnisonFilter<DebugLoggerProvider>());

            return builder;
        }

        public static ILoggingBuilder AddUnisonOpenTelemetryLogger(this ILoggingBuilder builder)
        {
            return builder;
        }

        private static ILoggingBuilder AddCommonServices(this ILoggingBuilder builder)
        {
            builder.AddConfiguration();

            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<IUnisonLogFilterProvider>(UnisonLogFilterProvider.Instance));

            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<IUnisonLoggerFactory, UnisonLoggerFactory>());

            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<IUnisonLoggingTargets, UnisonLoggingTargets>());

            // Trace is the lowest level, so the global minimum lets every message through to the
            // per-provider filters.
            builder.SetMinimumLevel(LogLevel.Trace);

            builder.AddDefaultUnisonLoggers();

            return builder;
        }

        private static ILoggingBuilder AddDefaultUnisonLoggers(this ILoggingBuilder builder)
        {
            // Each keyed singleton is built lazily on first resolve through
            // LoggerImplementationFactory, with the enum value as its key.
            foreach (var logCategory in Enum.GetValues(typeof(UnisonLogCategory)).Cast<UnisonLogCategory>())
            {
                builder.Services.AddKeyedSingleton<ILogger>(logCategory, (sp, key) => LoggerImplementationFactory(sp, key));
            }

            return builder;
        }

        private static ILogger LoggerImplementationFactory(IServiceProvider serviceProvider, object serviceKey)
        {
            var loggerFactory = serviceProvider.GetRequiredService<IUnisonLoggerFactory>();

            return (loggerFactory.CreateLogger((UnisonLogCategory)serviceKey) as IUnisonLogger).
                Configure(c =>
                {
                    // serviceKey is the boxed UnisonLogCategory used at registration. Casting it
                    // back recovers the category, whose DefaultLogToFile sets the logger's file
                    // output.
                    c.LogToFile = ((UnisonLogCategory)serviceKey).DefaultLogToFile();
                });
        }
    }
}
