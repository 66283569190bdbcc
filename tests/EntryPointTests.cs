/*
 * Checks what loading the plug-in, unloading it and its IikoSink write to the host's log, with the
 * test class itself serving as that log. Before each test the constructor hands in the log and a
 * fake host. Each ILog method records level, message and exception in order, so assertions compare
 * whole sequences of lines. One test swaps in a host whose terminal lookup throws, to see how a
 * failed load is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Example;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

// The plug-in's state is static (Serilog's Log.Logger, the host's PluginContext, the Sentry SDK).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    // Plays iikoFront's part as the example does: hands in the host's log and operations, then loads the plug-in.
    public class EntryPointTests : ILog
    {
        /// <summary>
        /// Starts empty for each test, since xUnit builds a new instance of the class per test.
        /// </summary>
        private readonly List<(string Level, string Message, Exception Exception)> _lines =
            new List<(string Level, string Message, Exception Exception)>();

        public EntryPointTests()
        {
            // These are reset for every test, so a host swapped in by one test never carries into
            // the next.
            PluginContext.Log = this;
            PluginContext.Operations = new HostOperations(
                new Terminal(Guid.NewGuid(), "Bar 1"),
                new TerminalsGroup(Guid.NewGuid(), "Main hall"),
                new Restaurant("Cafe on Lenina", "001", "Cafe", Guid.NewGuid()));
        }

        void ILog.Info(string message) => _lines.Add(("Info", message, null));
        void ILog.Warn(string message) => _lines.Add(("Warn", message, null));
        void ILog.Error(string message) => _lines.Add(("Error", message, null));
        void ILog.Error(string message, Exception exception) => _lines.Add(("Error", message, exception));

        [Fact]
        public void LoadWritesRunLineThenStartWarning()
        {
            using (new EntryPoint())
            {
                Assert.Equal(2, _lines.Count);
                Assert.Equal("Info", _lines[0].Level);
                Assert.Contains("SailPlay runs", _lines[0].Message);
                // Serilog renders string values in double quotes, so the terminal name appears as
                // "Bar 1" in the message.
                Assert.Contains("\"Bar 1\"", _lines[0].Message);
                Assert.Equal(
                    ("Warn", $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"", null),
                    _lines[1]);
            }
        }

        [Fact]
        public void UnloadWritesStopLineThenPluginStopped()
        {
            new EntryPoint().Dispose();

            // The first two lines come from loading, so skipping them leaves only what unloading
            // writes, in order.
            Assert.Equal(
                new[] { ("Info", "SailPlay stopped."), ("Info", "Plugin stopped.") },
                _lines.Skip(2).Select(line => (line.Level, line.Message)));
        }

        [Fact]
        public void FailedLoadWritesErrorWithExceptionToHostLog()
        {
            PluginContext.Operations = new FailingOperations();

            new EntryPoint();

            // Only the error is expected: no run line or start warning is written when the
            // terminal lookup fails.
            var line = Assert.Single(_lines);
            Assert.Equal(("Error", "No host terminal."), (line.Level, line.Message));
            Assert.IsType<InvalidOperationException>(line.Exception);
        }

        [Fact]
        public void IikoSinkRoutesEachLevelToHostLog()
        {
            var exception = new Exception("boom");
            using (var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger())
            {
                // The exception object itself must reach the host log, and the number 1 is
                // rendered without quotes, giving Failed 1.
                logger.Error(exception, "Failed {Count}", 1);
                logger.Error("Failed");
                logger.Information("Info");
                logger.Warning("Warning");
                // Fatal is expected to arrive as a warning, not an error.
                logger.Fatal("Fatal");
            }

            Assert.Equal(
                new[]
                {
                    ("Error", "Failed 1", exception),
                    ("Error", "Failed", null),
                    ("Info", "Info", null),
                    ("Warn", "Warning", null),
                    ("Warn", "Fatal", null)
                },
                _lines);
        }

        /// <summary>
        /// Makes the terminal lookup throw, while the other two lookups return null.
        /// </summary>
        private class FailingOperations : IOperationService
        {
            public ITerminal GetHostTerminal() => throw new InvalidOperationException("No host terminal.");
            public ITerminalsGroup GetHostTerminalsGroup() => null;
            public IRestaurant GetHostRestaurant() => null;
        }
    }
}
