/*
 * Plugin entry point for iikoFront. The constructor sets up Serilog to write to Sentry and to the
 * iiko log, initializes the SailPlay context and ViewSession, then passes the subscriptions stack
 * to Main.Run. Dispose undoes these steps in reverse order. Startup exceptions are caught and
 * written to the host log, so none escapes the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using PluginContext = Resto.Front.Api.PluginContext;


namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Handed to Main.Run. Dispose pops and disposes every entry it holds, newest first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            try
            {
                // The logger is set up first so that later startup Serilog calls reach Sentry and
                // the iiko sink.
                InitializeComponents();

                ViewSession.Initialize();
                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Warning level lets the start message pass the Sentry MinimumEventLevel, so it is
                // sent as an event and not only kept as a breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType
                );
            }
            catch (Exception e)
            {
                // Writes to the host log directly, since Serilog may be unconfigured if
                // InitializeLogger threw.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty(nameof(Consts.ProjectName), Consts.ProjectName)
                .Enrich.WithProperty(nameof(Consts.SourceName), Consts.SourceName)
                .Enrich.WithProperty(nameof(Consts.ReleaseVersion), Consts.ReleaseVersion)
                .Enrich.WithProperty(nameof(Consts.ReleaseType), Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 200;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;

                    // Information and Warning entries are kept as breadcrumbs attached to later
                    // events. Only Warning and above are sent as Sentry events themselves.
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;

                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// With ?., a tag value is null when the host returns null for that object. Every key is
        /// distinct, because Add rejects a repeated key.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            // Сервер
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal?.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal?.Name);

            var terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
            item.DefaultTags.Add("TerminalsGroupId", terminalsGroup?.Id.ToString());
            item.DefaultTags.Add("TerminalsGroupName", terminalsGroup?.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant?.Name);
            // nameof gives the bare property name, so these keys are DepartmentCode, CompanyName
            // and DepartmentId.
            item.DefaultTags.Add(nameof(restaurant.DepartmentCode), restaurant?.DepartmentCode);
            item.DefaultTags.Add(nameof(restaurant.CompanyName), restaurant?.CompanyName);
            item.DefaultTags.Add(nameof(restaurant.DepartmentId), restaurant?.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // iikoFront плагин из плагина, не дает выгрузить ссылку на iikofront которую обязан выгрузить плагин.
                // нет тормозов получается, нет проблем при использовании плагина.
                // Просто игнорим эти ошибки, так как на работоспособность не влияет.
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Each disposal has its own try, so one failing entry does not leave the rest
            // undisposed.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // iikoFront плагин из плагина, не дает выгрузить ссылку на iikofront которую обязан выгрузить плагин.
                    // нет тормозов получается, нет проблем при использовании плагина.
                    // Просто игнорим эти ошибки, так как на работоспособность не влияет.
                }
                catch (Exception exception)
                {
                    PluginContext.Log.Error(exception.Message, exception);
                }
            }

            try
            {
                // Runs after the subscriptions are disposed, the reverse of the constructor's
                // Initialize-then-Run order.
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Flushes pending Serilog and Sentry events. The final message goes to the iiko log
            // because Serilog is closed by then.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
