/*
 * Marks a command class with the parameter type that its command-line values are bound to.
 */
using System;

namespace GitExternalRepository.Commands
{
  [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
  public sealed class CommandDefinitionAttribute : Attribute
  {
    public Type ParameterType { get; set; }

    public CommandDefinitionAttribute(Type parameterType)
    {
      ParameterType = parameterType;
    }
  }
}
