namespace Cyletec.Foundation.IO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Cyletec.Foundation.Contracts;
    using Cyletec.Foundation.Resources;

    /// <summary>
    /// Base class for CommandLineArg and CommandLineOption.
    /// </summary>
    internal abstract class CommandLineElement
    {
        /// <summary>
        /// Property name postfix for description.
        /// </summary>
        internal const string DescriptionPropertyPostfix = "Description";

        /// <summary>
        /// Label for variadic values.
        /// </summary>
        internal const string HelpMultiValuesPostfix = "...";

        /// <summary>
        /// Default name of CommandLineArg/CommandLineOption value.
        /// </summary>
        private const string DefaultValueName = "arg";

        /// <summary>
        /// Converter for description.
        /// </summary>
        private readonly MethodInfo descriptionConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineElement"/> class.
        /// </summary>
        /// <param name="propertyInfo">Annotated property of a command line element.</param>
        public CommandLineElement(PropertyInfo propertyInfo)
        {
            this.PropertyInfo = propertyInfo;
            // Throws a null reference below if the property has no
            // CommandLineElementAttribute, so callers must pass only annotated properties.
            this.Attribute = propertyInfo.GetCustomAttribute<CommandLineElementAttribute>();

            if (!string.IsNullOrWhiteSpace(this.Attribute.DescriptionConverterName))
            {
                // Resolved once here so a misnamed converter fails when the element is built, not
                // when help is first rendered.
                this.descriptionConverter = CommandLineUtility.GetDescriptionConverterMethod(propertyInfo.DeclaringType, this.Attribute.DescriptionConverterName);
            }
        }

        /// <summary>
        /// Gets command line element name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Base elements have no name; subclasses override this, and error messages use
                // whatever this returns.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a annotated property of the command line element.
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the property can have variadic values.
        /// </summary>
        public bool CanHaveValues
        {
            // Only array types are treated as variadic; a List<T> property takes the single-value
            // path.
            get { return this.PropertyInfo.PropertyType.IsArray; }
        }

        /// <summary>
        /// Gets a attribute of command line element.
        /// </summary>
        protected CommandLineElementAttribute Attribute
        {
            get;
            private set;
        }

        /// <summary>
        /// Create usage text for this element.
        /// </summary>
        /// <returns>Usage text.</returns>
        public abstract string CreateUsageText();

        /// <summary>
        /// Create help label to display the help message.
        /// </summary>
        /// <returns>A help label.</returns>
        public abstract string CreateHelpLabel();

        /// <summary>
        /// Get value name.
        /// </summary>
        /// <returns>The value name.</returns>
        public virtual string GetValueName()
        {
            // Null falls back to "arg", but an empty string is kept as is, unlike the override in
            // CommandLineValue, which also rejects whitespace.
            return this.Attribute.ValueName ?? DefaultValueName;
        }

        /// <summary>
        /// Get description text for help.
        /// </summary>
        /// <returns>A description text.</returns>
        public string GetDescription()
        {
            if (this.descriptionConverter != null)
            {
                // The converter is static and takes (description, name), so it wins even when a
                // literal Description is also set.
                return this.descriptionConverter.Invoke(null, new object[] { this.Attribute.Description, this.Name }).ToString();
            }

            if (!string.IsNullOrEmpty(this.Attribute.Description))
            {
                return this.Attribute.Description;
            }

            // Lookup order is converter, then literal Description, then a named static property,
            // then an implicit "<Property>Description" property.
            if (!string.IsNullOrEmpty(this.Attribute.DescriptionPropertyName))
            {
                var descProperty = this.PropertyInfo.DeclaringType.GetProperty(
                    this.Attribute.DescriptionPropertyName,
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty);

                if (descProperty == null)
                {
                    // An explicitly named property that is missing is a setup error, while a
                    // missing implicit one below quietly yields an empty description.
                    throw new InvalidOperationException(
                        string.Format("DescriptionPropertyName '{0}' is not found.", this.Attribute.DescriptionPropertyName));
                }

                return descProperty.GetValue(null).ToString();
            }

            // For a property named Input this looks for a public static InputDescription on the
            // declaring type or its bases.
            var implicitDescProperty = this.PropertyInfo.DeclaringType.GetProperty(
                this.PropertyInfo.Name + DescriptionPropertyPostfix,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty);

            if (implicitDescProperty == null)
            {
                return string.Empty;
            }

            return implicitDescProperty.GetValue(null).ToString();
        }

        /// <summary>
        /// Set values to arg/option in a command line parameter instance.
        /// </summary>
        /// <param name="target">A command line parameter instance to be.</param>
        /// <param name="values">The list of values to set.</param>
        protected void SetValuesToProperty(object target, IEnumerable<object> values)
        {
            // Counting first means the values are enumerated more than once, so the caller should
            // pass a materialized list.
            int valueCount = values.Count();
            if (valueCount == 0)
            {
                // With no values the property keeps its current value, which is how defaults
                // declared on the settings class survive.
                return;
            }

            if (this.CanHaveValues)
            {
                var elementType = this.PropertyInfo.PropertyType.GetElementType();
                object[] convertedValueList;
                if (elementType.IsEnum)
                {
                    // check - is in the range of defined?
                    foreach (var value in values)
                    {
                        // IsEnumDefined needs the value to match a name or the underlying type, so
                        // text such as "1" is rejected here even when Enum.Parse would accept it.
                        if (!elementType.IsEnumDefined(value))
                        {
                            throw new InvalidCommandLineArgsException(this.Name, value, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, value));
                        }
                    }

                    convertedValueList = values.Select(x => Enum.Parse(elementType, x.ToString())).ToArray();
                }
                else
                {
                    convertedValueList = values.Select(x =>
                    {
                        try
                        {
                            return CommandLineUtility.ChangeType(x, elementType);
                        }
                        catch (Exception ex)
                        {
                            throw new InvalidCommandLineArgsException(this.Name, x, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, x, ex));
                        }
                    }).ToArray();
                }

                // The object[] is copied into a typed array because SetValue on a T[] property
                // will not accept object[].
                var typedValuesArray = Array.CreateInstance(elementType, convertedValueList.Length);
                Array.Copy(convertedValueList, typedValuesArray, convertedValueList.Length);

                this.PropertyInfo.SetValue(target, typedValuesArray);
                return;
            }

            // For a scalar property, repeated values resolve to the last one given, so "-x a -x b"
            // sets b.
            this.SetValueToProperty(target, values.Last());
        }

        /// <summary>
        /// Set a value to the property that has a null value.
        /// </summary>
        /// <param name="target">A command line parameter instance to be set values.</param>
        /// <param name="value">A converted value.</param>
        protected void SetValueToProperty(object target, object value)
        {
            object convertedValue = null;
            if (this.PropertyInfo.PropertyType.IsEnum)
            {
                // check - is in the range of defined?
                if (!this.PropertyInfo.PropertyType.IsEnumDefined(value))
                {
                    throw new InvalidCommandLineArgsException(this.Name, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, value));
                }

                convertedValue = Enum.Parse(this.PropertyInfo.PropertyType, value.ToString());
            }
            else
            {
                try
                {
                    convertedValue = CommandLineUtility.ChangeType(value, this.PropertyInfo.PropertyType);
                }
                catch (Exception ex)
                {
                    // Any conversion failure is rewrapped so the user sees an argument error
                    // carrying the element name and the offending value.
                    throw new InvalidCommandLineArgsException(this.Name, value, string.Format(CommandLineErrorMessages.UnsettableValue, this.Name, value, ex));
                }
            }

            this.PropertyInfo.SetValue(target, convertedValue);
        }
    }
}
