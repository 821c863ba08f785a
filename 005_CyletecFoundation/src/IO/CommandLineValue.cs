namespace Cyletec.Foundation.IO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Cyletec.Foundation.Contracts;
    using Cyletec.Foundation.Resources;

    /// <summary>
    /// A value which is annotated CommandLineValueAttr attribute.
    /// </summary>
    internal sealed class CommandLineValue : CommandLineElement
    {
        /// <summary>
        /// The prefix of ElememntName to use to a value name if the value name is not specify.
        /// </summary>
        private const string ElementName = "value";

        /// <summary>
        /// A method to convert string value to annotated property type.
        /// </summary>
        private readonly MethodInfo converter;

        /// <summary>
        /// The list of values.
        /// </summary>
        private readonly List<string> values = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineValue"/> class.
        /// </summary>
        /// <param name="propertyInfo">Annotated property of a command line value.</param>
        public CommandLineValue(PropertyInfo propertyInfo)
            : base(propertyInfo)
        {
            if (!string.IsNullOrWhiteSpace(this.Attribute.ConverterName))
            {
                // The converter is an instance or static method invoked with (value, name) on the
                // settings object; see ConvertValue.
                this.converter = CommandLineUtility.GetValueConverterMethod(propertyInfo.DeclaringType, this.Attribute.ConverterName);
            }
        }

        /// <summary>
        /// Gets a attribute of command line value.
        /// </summary>
        private new CommandLineValueAttribute Attribute
        {
            // The cast holds only because this type is built for properties carrying
            // CommandLineValueAttribute.
            get { return (CommandLineValueAttribute)base.Attribute; }
        }

        /// <summary>
        /// Gets command line value name.
        /// </summary>
        public override string Name
        {
            get { return this.GetValueName(); }
        }

        /// <summary>
        /// Gets the value order.
        /// </summary>
        public int Index
        {
            get { return this.Attribute.Index; }
        }

        /// <summary>
        /// Gets a value indicating whether it is necessary to specify a value.
        /// </summary>
        public bool IsRequired
        {
            get { return this.Attribute.IsRequired; }
        }

        /// <summary>
        /// Return value that indicates whether the property has a CommandLineValue attribute.
        /// </summary>
        /// <param name="propertyInfo">Property to check whether it is CommandLineValue command line element.</param>
        /// <returns>True if the list of the memberInfo has CommandLineValue attribute; otherwise, false.</returns>
        public static bool IsSupportedProperty(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetCustomAttribute<CommandLineValueAttribute>() != null;
        }

        #region CommandLineElement Member

        /// <summary>
        /// Create usage text for this value.
        /// </summary>
        /// <returns>Usage text.</returns>
        public override string CreateUsageText()
        {
            if (!this.IsRequired)
            {
                return string.Format("[{0}]", this.CreateHelpLabel());
            }

            return this.CreateHelpLabel();
        }

        /// <summary>
        /// Create help label to display the help message.
        /// </summary>
        /// <returns>A help label.</returns>
        public override string CreateHelpLabel()
        {
            return string.Format("<{0}>", this.GetValueName());
        }

        /// <summary>
        /// Get value name.
        /// </summary>
        /// <returns>The value name.</returns>
        public override string GetValueName()
        {
            if (!string.IsNullOrWhiteSpace(this.Attribute.ValueName))
            {
                return this.Attribute.ValueName;
            }

            // With no ValueName, the value at index 0 is shown as "value0" in help.
            return ElementName + this.Attribute.Index.ToString();
        }

        #endregion

        #region Value Management Method

        /// <summary>
        /// Add new value.
        /// </summary>
        /// <param name="value">New value.</param>
        public void AddValue(string value)
        {
            Ensure.Argument.NotNull(value);
            // A positional value takes exactly one argument; a second AddValue means the
            // container's counter went wrong.
            Ensure.Operation.True(this.values.IsEmpty());

            this.values.Add(value);
        }

        /// <summary>
        /// Remove the added value, so that it can be added again.
        /// </summary>
        public void ClearValue()
        {
            this.values.Clear();
        }

        /// <summary>
        /// Set the last value of values to a parameter instance, or specify the default value if it is not specified.
        /// </summary>
        /// <param name="target">A command line parameter instance to be set values.</param>
        public void SetValueToProperty(object target)
        {
            Ensure.Argument.NotNull(target);

            var setValues = new List<object>();

            // Nothing was given: a required value raises an error, and an optional one leaves the
            // property untouched.
            if (this.values.IsEmpty())
            {
                if (this.IsRequired)
                {
                    throw new InvalidCommandLineArgsException(this.Name, string.Format(CommandLineErrorMessages.ValuesRequired, this.Name));
                }
            }
            else
            {
                if (this.converter == null)
                {
                    setValues.Add(this.values.Last());
                }
                else
                {
                    // The custom converter's result is still passed through SetValuesToProperty,
                    // so it must be convertible to the property type.
                    setValues.Add(this.ConvertValue(target, this.values.Last()));
                }

                if (setValues.Any())
                {
                    this.SetValuesToProperty(target, setValues);
                }
            }
        }
        #endregion

        #region private method
        /// <summary>
        /// Converts a value to an object of the specified.
        /// </summary>
        /// <param name="target">A parameter instance to be converted.</param>
        /// <param name="value">A value to be converted.</param>
        /// <returns>A converted value.</returns>
        private object ConvertValue(object target, string value)
        {
            try
            {
                return this.converter.Invoke(target, new object[] { value, this.Name });
            }
            catch (Exception ex)
            {
                // Only the converter's own message is kept, unwrapped from the reflection
                // exception, and the original exception is not attached as InnerException.
                throw new InvalidCommandLineArgsException(this.Name, string.Format(CommandLineErrorMessages.ConvertFailed, (ex.InnerException ?? ex).Message));
            }
        }

        #endregion
    }
}
