namespace Cyletec.Foundation.IO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyletec.Foundation.Contracts;
    using Cyletec.Foundation.Resources;

    /// <summary>
    /// All the values defined in a parameter class.
    /// </summary>
    internal sealed class CommandLineAllValues
    {
        /// <summary>
        /// The list of values.
        /// Key is an index of a value.
        /// </summary>
        private readonly SortedDictionary<int, CommandLineValue> values = new SortedDictionary<int, CommandLineValue>();

        /// <summary>
        /// Variadic value.
        /// </summary>
        private CommandLineVariadic variadic;

        /// <summary>
        /// The number of set values.
        /// </summary>
        private int valuesCount;

        /// <summary>
        /// States.
        /// </summary>
        private Stack<int> states = new Stack<int>();

        /// <summary>
        /// Gets all the values including variadic value.
        /// </summary>
        public IEnumerable<CommandLineElement> AllValues
        {
            get
            {
                var allValues = new List<CommandLineElement>();
                allValues.AddRange(this.values.Values);
                if (this.variadic != null)
                {
                    allValues.Add(this.variadic);
                }

                return allValues;
            }
        }

        /// <summary>
        /// Regist a value.
        /// </summary>
        /// <param name="value">A value to be registed.</param>
        public void RegistValue(CommandLineValue value)
        {
            try
            {
                // A negative index becomes ArgumentException, and so does a duplicate index from
                // Add; both surface as InvalidOperationException.
                Ensure.Argument.True(0 <= value.Index);
                this.values.Add(value.Index, value);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException(
                    string.Format(CommandLineErrorMessages.ValueIndexInvalid, value.Name), ex);
            }

            // The value is already registered when this throws, but the whole setup is abandoned
            // anyway.
            if (string.IsNullOrEmpty(value.GetDescription()))
            {
                throw new InvalidOperationException(
                    string.Format(CommandLineErrorMessages.ArgAttributeMustHasDescription, value.PropertyInfo.Name));
            }
        }

        /// <summary>
        /// Regist a variadic value.
        /// </summary>
        /// <param name="variadic">A variadic value.</param>
        public void RegistVariadic(CommandLineVariadic variadic)
        {
            this.variadic = variadic;
        }

        /// <summary>
        /// Validate command line values.
        /// </summary>
        public void ValidateValues()
        {
            this.values.ForEach((pair, i) =>
            {
                // Sorted keys must equal their position, so indexes {0,2} fail at position 1 with
                // a gap error.
                if (pair.Key != i)
                {
                    throw new InvalidOperationException(
                        string.Format(CommandLineErrorMessages.ValueIndexInsufficient, i));
                }
            });

            if (this.variadic != null
                && string.IsNullOrEmpty(this.variadic.GetDescription()))
            {
                throw new InvalidOperationException(
                    string.Format(CommandLineErrorMessages.ArgAttributeMustHasDescription, this.variadic.PropertyInfo.Name));
            }

            // Scanning from the last value backwards, once any value is required every earlier one
            // must be too, so optional values can only sit at the end.
            bool preRequired = this.variadic != null && this.variadic.IsRequired;
            this.values.Values.Reverse()
                .ForEach(value =>
                {
                    if (preRequired && !value.IsRequired)
                    {
                        throw new InvalidOperationException(
                            string.Format(CommandLineErrorMessages.ValueAttributeNeedRequired, value.Name));
                    }

                    preRequired = value.IsRequired;
                });
        }

        /// <summary>
        /// Add a new value.
        /// </summary>
        /// <param name="value">A value to be added.</param>
        public void AddValue(string value)
        {
            Ensure.Argument.StringIsNotNullOrEmpty(value);

            // regist to usual value
            if (this.valuesCount < this.values.Count)
            {
                // Because of the gap check, valuesCount is also the dictionary key, so keys map
                // straight onto positions.
                this.values[this.valuesCount].AddValue(value);
                this.valuesCount++;
            }
            else
            {
                // regist to variadic
                if (this.variadic == null)
                {
                    if (this.values.IsEmpty())
                    {
                        // The message depends on whether the class takes positional values at all
                        // or simply got too many.
                        throw new InvalidCommandLineArgsException("values", CommandLineErrorMessages.ValuesNotRequired);
                    }

                    throw new InvalidCommandLineArgsException(
                        "values", string.Format(CommandLineErrorMessages.ValuesCountTooMany, this.values.Count));
                }

                this.variadic.AddValue(value);
            }
        }

        /// <summary>
        /// Set values to the property in a command line parameter instance.
        /// </summary>
        /// <param name="target">A command line parameter instance to be set values.</param>
        public void SetValueToProperty(object target)
        {
            Ensure.Argument.NotNull(target);

            // convert and set
            this.values.Values.ForEach(param =>
            {
                param.SetValueToProperty(target);
            });

            // convert and set variadic
            if (this.variadic != null)
            {
                this.variadic.SetValueToProperty(target);
            }
        }

        /// <summary>
        /// Push status to stack.
        /// </summary>
        public void PushState()
        {
            this.states.Push(this.valuesCount);

            if (this.variadic != null)
            {
                this.variadic.PushState();
            }
        }

        /// <summary>
        /// Pop status from stack.
        /// </summary>
        public void PopState()
        {
            // The counter is restored and the values stored since the matching PushState are
            // removed, so the next job starts from what was set before it.
            this.valuesCount = this.states.Peek();
            this.values.Values.Skip(this.valuesCount).ForEach(value => value.ClearValue());
            this.states.Pop();

            if (this.variadic != null)
            {
                this.variadic.PopState();
            }
        }
    }
}
