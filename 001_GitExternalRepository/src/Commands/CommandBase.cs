/*
 * Base class for commands: each command writes to the console it was given, or to a
 * standard-stream console by default, runs through Execute with a parameters object, and can
 * report the CommandDefinitionAttribute on its concrete class.
 */
using GitExternalRepository.Consoles;
using System;

namespace GitExternalRepository.Commands
{
    public abstract class CommandBase
    {
        public abstract bool Execute(object parameters);

        public ConsoleBase CommandConsole { get; private set; }

        public CommandBase()
            : this(new StandardStreamConsole())
        {
        }

        public CommandBase(ConsoleBase console)
        {
            this.CommandConsole = console;
        }

        public CommandDefinitionAttribute GetCommandDefinitionAttribute()
        {
            // Looks the attribute up on the runtime subclass, not on CommandBase, so this returns
            // null for a subclass that does not declare it.
            return (CommandDefinitionAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(CommandDefinitionAttribute));
        }
    }
}
