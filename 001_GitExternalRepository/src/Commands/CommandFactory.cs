/*
 * Maps command parameter types to command classes. On construction it scans the CommandBase
 * subclasses that Utils.GetInheritedClasses returns and requires each one to carry a
 * CommandDefinitionAttribute. It then keys each class by that attribute's ParameterType. Defines
 * tests whether a parameter type is known, and Create builds the matching command through its
 * console constructor.
 */
using GitExternalRepository.Consoles;
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace GitExternalRepository.Commands
{
    public class CommandFactory
    {
        private class CommandInformation
        {
            public Type Type { get; set; }
            public CommandDefinitionAttribute Attribute { get; set; }
        }

        private Dictionary<Type, CommandInformation> Commands { get; set; }

        public CommandFactory()
        {
            this.Commands = CreateCommandInformations();
        }

        private Dictionary<Type, CommandInformation> CreateCommandInformations()
        {
            var dictionary = new Dictionary<Type, CommandInformation>();
            
            // A subclass without the attribute makes the whole factory fail to construct, rather
            // than just leaving that command out.
            foreach (var type in Utils.GetInheritedClasses<CommandBase>())
            {
                var attr = (CommandDefinitionAttribute)Attribute.GetCustomAttribute(type, typeof(CommandDefinitionAttribute));
                if (attr == null)
                {
                    throw new CommandDefinitionAttributeNotDefinedException(string.Format("CommandBase を継承する {0} クラスは、属性 CommandDefinitionAttribute を定義しません。", type.Name));
                }
                var info = new CommandInformation { Type = type, Attribute = attr };
                // Dictionary.Add throws if two commands declare the same parameter type, so a
                // duplicate stops construction instead of one command silently replacing the
                // other.
                dictionary.Add(attr.ParameterType, info);
            }

            return dictionary;
        }

        public bool Defines(Type parameterType)
        {
            return Commands.ContainsKey(parameterType);
        }

        public CommandBase Create(Type parameterType, ConsoleBase console)
        {
            if (!Defines(parameterType))
            {
                throw new ArgumentException(string.Format("サポートされていないコマンドパラメータの型が指定されました。", parameterType.Name));
            }

            var commandType = Commands[parameterType].Type;
            // Activator looks for a constructor that takes one ConsoleBase argument; a command
            // class without such a constructor makes this call throw.
            return (CommandBase)Activator.CreateInstance(commandType, console);
        }
    }
}
