// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Commands, the command base class, its
// registry and the BeginCommand event. Plain: commands run only by RhinoApp.RunScript (no
// toolbar, no command history, no undo).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.PlugIns;

namespace Rhino.Commands
{
    public enum Result
    {
        Success = 0,
        Cancel = 1,
        Nothing = 2,
        Failure = 3
    }

    public enum RunMode
    {
        Interactive = 0,
        Scripted = 1
    }

    [Flags]
    public enum Style
    {
        ScriptRunner = 2
    }

    // The style is accepted and changes nothing here.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandStyleAttribute : Attribute
    {
        public CommandStyleAttribute(Style styles)
        {
        }
    }

    public class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(Command command)
        {
            CommandEnglishName = command.EnglishName;
            CommandPluginName = command.PlugIn?.Name;
        }

        public string CommandEnglishName { get; }
        public string CommandPluginName { get; }
    }

    public abstract class Command
    {
        // The registered command instances (PlugIn.Load fills it).
        private static readonly List<Command> Registry = new List<Command>();

        public static event EventHandler<CommandEventArgs> BeginCommand;

        public abstract string EnglishName { get; }
        public virtual string LocalName => EnglishName;
        public PlugIn PlugIn { get; internal set; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        internal static void Register(Command command)
        {
            lock (Registry)
            {
                Registry.Add(command);
            }
        }

        internal static void Unregister(PlugIn plugIn)
        {
            lock (Registry)
            {
                Registry.RemoveAll(c => c.PlugIn == plugIn);
            }
        }

        // Host-facing: the English names of the commands registered for a plug-in, in order.
        public static IReadOnlyList<string> GetEnglishNames(PlugIn plugIn)
        {
            lock (Registry)
            {
                return Registry.Where(c => c.PlugIn == plugIn).Select(c => c.EnglishName).ToArray();
            }
        }

        internal static Command Find(string englishName)
        {
            lock (Registry)
            {
                return Registry.FirstOrDefault(c =>
                    string.Equals(c.EnglishName, englishName, StringComparison.OrdinalIgnoreCase));
            }
        }

        // Raises BeginCommand, then runs the command on the active document.
        internal Result Run(RunMode mode)
        {
            BeginCommand?.Invoke(this, new CommandEventArgs(this));
            return RunCommand(RhinoDoc.ActiveDoc, mode);
        }
    }
}
