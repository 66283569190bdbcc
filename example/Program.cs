// Does iikoFront's part so that the plug-in can be tried here: hands in the host's log and operations,
// loads the plug-in, and unloads it on Enter (or at the end of standard input).
using System;
using Resto.Front.Api;

namespace Plugin.Example
{
    /// <summary>
    /// Arguments, by position: terminal name, terminals group name, restaurant name, department
    /// code. The company name is always empty and every id is a fresh Guid, so ids differ between
    /// runs.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Any argument not given becomes an empty string, so the program still runs with no
            // arguments at all.
            string Arg(int index) => index < args.Length ? args[index] : "";

            // Log and Operations are set before the plug-in is built, because building it already
            // writes to the host log.
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations(
                new Terminal(Guid.NewGuid(), Arg(0)),
                new TerminalsGroup(Guid.NewGuid(), Arg(1)),
                new Restaurant(Arg(2), Arg(3), "", Guid.NewGuid()));

            var plugin = new EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }

    public record Terminal(Guid Id, string Name) : ITerminal;

    public record TerminalsGroup(Guid Id, string Name) : ITerminalsGroup;

    public record Restaurant(string Name, string DepartmentCode, string CompanyName, Guid DepartmentId) : IRestaurant;

    public record HostOperations(ITerminal Terminal, ITerminalsGroup TerminalsGroup, IRestaurant Restaurant)
        : IOperationService
    {
        public ITerminal GetHostTerminal() => Terminal;
        public ITerminalsGroup GetHostTerminalsGroup() => TerminalsGroup;
        public IRestaurant GetHostRestaurant() => Restaurant;
    }

    public class ConsoleLog : ILog
    {
        /// <summary>
        /// Every prefix is six characters wide ("INFO  ", "WARN  ", "ERROR "), so messages line up
        /// in one column.
        /// </summary>
        public void Info(string message) => Console.WriteLine($"INFO  {message}");
        public void Warn(string message) => Console.WriteLine($"WARN  {message}");
        public void Error(string message) => Console.WriteLine($"ERROR {message}");
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message}\n{exception}");
    }
}
