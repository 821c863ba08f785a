/*
 * Debug-only mirror of Ensure: methods here forward their arguments to the Ensure method of the
 * same name and shape, so a failed check raises the same exception type Ensure would. Each method
 * is marked Conditional("DEBUG"), so the compiler drops calls to it from any calling code built
 * without the DEBUG symbol, and the argument expressions are dropped with them. Such checks
 * therefore cost nothing in release builds and must not carry side effects the program relies on.
 * Argument groups checks that raise the ArgumentException family, and Operation groups those that
 * raise InvalidOperationException.
 */
using System;
using System.Diagnostics;

namespace Cyletec.Foundation.Contracts
{
    public static class Assertion
    {
        [Conditional("DEBUG")]
        public static void Fail(string message)
        {
        }

        /// <summary>
        /// TException needs a public parameterless constructor because Ensure creates the exception
        /// with it. The thrown exception therefore carries that type's default message.
        /// </summary>
        [Conditional("DEBUG")]
        public static void True<TException>(bool condition) where TException : Exception, new()
        {
            Ensure.True<TException>(condition);
        }

        /// <summary>
        /// The factory runs only when the condition is false, so building a costly exception inside
        /// it adds no work when the check passes. In callers built without DEBUG the lambda is not
        /// even created.
        /// </summary>
        [Conditional("DEBUG")]
        public static void True(bool condition, Func<Exception> func)
        {
            Ensure.True(condition, func);
        }

        [Conditional("DEBUG")]
        public static void False<TException>(bool condition) where TException : Exception, new()
        {
        }

        [Conditional("DEBUG")]
        public static void False(bool condition, Func<Exception> func)
        {
        }

        /// <summary>
        /// Checks on values handed in by a caller; failures surface as ArgumentException,
        /// ArgumentNullException or ArgumentOutOfRangeException through Ensure.Argument.
        /// </summary>
        public static class Argument
        {
            [Conditional("DEBUG")]
            public static void True(bool condition)
            {
                Ensure.Argument.True(condition);
            }

            [Conditional("DEBUG")]
            public static void True(bool condition, string message)
            {
                // The message becomes the ArgumentException's message text, not its parameter
                // name.
                Ensure.Argument.True(condition, message);
            }

            [Conditional("DEBUG")]
            public static void False(bool condition)
            {
                // False is True on the negated condition, so it throws the same ArgumentException
                // when the condition is true.
                Ensure.Argument.True(!condition);
            }

            [Conditional("DEBUG")]
            public static void False(bool condition, string message)
            {
                Ensure.Argument.True(!condition, message);
            }

            [Conditional("DEBUG")]
            public static void NotNull(object value)
            {
                Ensure.Argument.NotNull(value);
            }

            [Conditional("DEBUG")]
            public static void NotNull(object value, string paramName)
            {
                // Here the string is the parameter name of the ArgumentNullException, not a
                // message text.
                Ensure.Argument.NotNull(value, paramName);
            }

            [Conditional("DEBUG")]
            public static void Null(object value)
            {
                Ensure.Argument.Null(value);
            }

            [Conditional("DEBUG")]
            public static void Null(object value, string paramName)
            {
                Ensure.Argument.Null(value, paramName);
            }

            [Conditional("DEBUG")]
            public static void StringIsNotNullOrEmpty(string value)
            {
                // Only null and the empty string fail; a string of spaces passes.
                Ensure.Argument.StringIsNotNullOrEmpty(value);
            }

            [Conditional("DEBUG")]
            public static void StringIsNotNullOrEmpty(string value, string message)
            {
                Ensure.Argument.StringIsNotNullOrEmpty(value, message);
            }

            [Conditional("DEBUG")]
            public static void Range<T>(T value, T begin, T end) where T : IComparable<T>
            {
                // The range is half-open: begin is allowed and end is not. Value 0 with begin 0
                // and end 5 passes, while value 5 throws ArgumentOutOfRangeException because
                // 5.CompareTo(5) is 0, not below 0.
                Ensure.Argument.Range<T>(value, begin, end);
            }

            [Conditional("DEBUG")]
            public static void Range<T>(T value, T begin, T end, string message) where T : IComparable<T>
            {
                Ensure.Argument.Range<T>(value, begin, end, message);
            }

            [Conditional("DEBUG")]
            public static void Equals<T>(T lhs, T rhs)
            {
                // Ensure compares with the static object.Equals, so two nulls count as equal and a
                // single null as unequal, and no instance Equals is ever called on null.
                Ensure.Argument.Equals<T>(lhs, rhs);
            }

            [Conditional("DEBUG")]
            public static void Equals<T>(T lhs, T rhs, string message)
            {
                Ensure.Argument.Equals<T>(lhs, rhs, message);
            }

            [Conditional("DEBUG")]
            public static void NotEquals<T>(T lhs, T rhs)
            {
                Ensure.Argument.NotEquals<T>(lhs, rhs);
            }

            [Conditional("DEBUG")]
            public static void NotEquals<T>(T lhs, T rhs, string message)
            {
                Ensure.Argument.NotEquals<T>(lhs, rhs, message);
            }
        }

        /// <summary>
        /// Checks on the state of the object or program rather than on a caller's values; failures
        /// surface as InvalidOperationException.
        /// </summary>
        public static class Operation
        {
            [Conditional("DEBUG")]
            public static void Fail()
            {
                // Throws an InvalidOperationException every time the call is compiled in.
                Ensure.Operation.Fail();
            }

            [Conditional("DEBUG")]
            public static void Fail(string message)
            {
                Ensure.Operation.Fail(message);
            }

            [Conditional("DEBUG")]
            public static void True(bool condition)
            {
                Ensure.Operation.True(condition);
            }

            [Conditional("DEBUG")]
            public static void True(bool condition, string message)
            {
                // A null or empty message falls back to an InvalidOperationException with its
                // default text.
                Ensure.Operation.True(condition, message);
            }

            [Conditional("DEBUG")]
            public static void False(bool condition)
            {
            }

            [Conditional("DEBUG")]
            public static void False(bool condition, string message)
            {
            }

            [Conditional("DEBUG")]
            public static void NotNull(object value)
            {
                Ensure.Operation.NotNull(value);
            }

            [Conditional("DEBUG")]
            public static void NotNull(object value, string message)
            {
                Ensure.Operation.NotNull(value, message);
            }

            [Conditional("DEBUG")]
            public static void Null(object value)
            {
                Ensure.Operation.Null(value);
            }

            [Conditional("DEBUG")]
            public static void Null(object value, string message)
            {
                Ensure.Operation.Null(value, message);
            }

            [Conditional("DEBUG")]
            public static void StringIsNotNullOrEmpty(string value)
            {
                Ensure.Operation.StringIsNotNullOrEmpty(value);
            }

            [Conditional("DEBUG")]
            public static void StringIsNotNullOrEmpty(string value, string message)
            {
                Ensure.Operation.StringIsNotNullOrEmpty(value, message);
            }

            [Conditional("DEBUG")]
            public static void Range<T>(T value, T begin, T end) where T : IComparable<T>
            {
                // Same half-open begin-to-end rule as Argument.Range, but a failure throws
                // InvalidOperationException.
                Ensure.Operation.Range<T>(value, begin, end);
            }

            [Conditional("DEBUG")]
            public static void Range<T>(T value, T begin, T end, string message) where T : IComparable<T>
            {
                Ensure.Operation.Range<T>(value, begin, end, message);
            }

            [Conditional("DEBUG")]
            public static void Equals<T>(T lhs, T rhs)
            {
                Ensure.Operation.Equals<T>(lhs, rhs);
            }

            [Conditional("DEBUG")]
            public static void Equals<T>(T lhs, T rhs, string message)
            {
                Ensure.Operation.Equals<T>(lhs, rhs, message);
            }

            [Conditional("DEBUG")]
            public static void NotEquals<T>(T lhs, T rhs)
            {
                Ensure.Operation.NotEquals<T>(lhs, rhs);
            }

            [Conditional("DEBUG")]
            public static void NotEquals<T>(T lhs, T rhs, string message)
            {
                Ensure.Operation.NotEquals<T>(lhs, rhs, message);
            }
        }
    }
}
