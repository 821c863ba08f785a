/*
 * Guard helpers that test a condition and throw when it does not hold; they are always compiled
 * in, unlike Assertion, which forwards here only in DEBUG callers. The top-level methods let the
 * caller pick the exception, either by a type with a parameterless constructor or by a factory
 * that is invoked only on failure. Argument and Operation fix the exception family:
 * ArgumentException and its subclasses for caller-supplied values, InvalidOperationException for
 * state. Every check ends in one of the two top-level True methods, which hold the only throw
 * statements; False, Null, NotNull, Equals, Range and StringIsNotNullOrEmpty just compute or
 * negate a bool and pass it on.
 */
using System;

namespace Cyletec.Foundation.Contracts
{
    public static class Ensure
    {
        /// <summary>
        /// The exception is created through the new() constraint only after the check fails. It
        /// therefore has the type's default message and no parameter name.
        /// </summary>
        public static void True<TException>(bool condition) where TException : Exception, new()
        {
            if (!condition)
            {
                throw new TException();
            }
        }

        /// <summary>
        /// func is invoked only when the condition is false, so the exception and any string
        /// formatting inside it cost nothing on success. Whatever the factory returns is thrown as
        /// is.
        /// </summary>
        public static void True(bool condition, Func<Exception> func)
        {
            if (!condition)
            {
                throw func();
            }
        }

        /// <summary>
        /// Delegates with the condition negated, so the exception type and its construction are
        /// exactly those of True.
        /// </summary>
        public static void False<TException>(bool condition) where TException : Exception, new()
        {
            True<TException>(!condition);
        }

        public static void False(bool condition, Func<Exception> func)
        {
            True(!condition, func);
        }

        public static void NotNull<TException>(object value) where TException : Exception, new()
        {
            True<TException>(value != null);
        }

        public static void NotNull(object value, Func<Exception> func)
        {
            True(value != null, func);
        }

        public static void Null<TException>(object value) where TException : Exception, new()
        {
            True<TException>(value == null);
        }

        public static void Null(object value, Func<Exception> func)
        {
            True(value == null, func);
        }

        /// <summary>
        /// Each check here ends in a top-level True call with an ArgumentException-family type.
        /// </summary>
        public static class Argument
        {
            public static void True(bool condition)
            {
                Ensure.True<ArgumentException>(condition);
            }

            public static void True(bool condition, string message)
            {
                // The message goes to ArgumentException's message, so ParamName stays unset.
                Ensure.True(condition, () => new ArgumentException(message));
            }

            public static void False(bool condition)
            {
                True(!condition);
            }

            public static void False(bool condition, string message)
            {
                True(!condition, message);
            }

            public static void NotNull(object value)
            {
                Ensure.True<ArgumentNullException>(value != null);
            }

            public static void NotNull(object value, string paramName)
            {
                // Here the string is passed as the parameter name of ArgumentNullException, not as
                // a message.
                Ensure.True(value != null, () => new ArgumentNullException(paramName));
            }

            public static void Null(object value)
            {
                Ensure.True<ArgumentNullException>(value == null);
            }

            public static void Null(object value, string paramName)
            {
                Ensure.True(value == null, () => new ArgumentNullException(paramName));
            }

            public static void StringIsNotNullOrEmpty(string value)
            {
                // Fails only for null and the empty string; whitespace-only text such as " "
                // passes. The failure is a plain ArgumentException, not ArgumentNullException.
                False(string.IsNullOrEmpty(value));
            }

            public static void StringIsNotNullOrEmpty(string value, string message)
            {
                False(string.IsNullOrEmpty(value), message);
            }

            public static void Range<T>(T value, T begin, T end) where T : IComparable<T>
            {
                // The null checks run first, so CompareTo is never called on a null value or
                // handed a null bound. For a value-type T the boxed argument is never null, so
                // these checks always pass.
                Ensure.Argument.NotNull(value);
                Ensure.Argument.NotNull(begin);
                Ensure.Argument.NotNull(end);
                // Half-open range: with begin 1 and end 4, values 1, 2 and 3 pass and 4 throws
                // ArgumentOutOfRangeException.
                Ensure.True<ArgumentOutOfRangeException>(value.CompareTo(begin) >= 0 && value.CompareTo(end) < 0);
            }

            public static void Range<T>(T value, T begin, T end, string message) where T : IComparable<T>
            {
                Ensure.Argument.NotNull(value, message);
                Ensure.Argument.NotNull(begin, message);
                Ensure.Argument.NotNull(end, message);
                Ensure.True(value.CompareTo(begin) >= 0 && value.CompareTo(end) < 0, () => new ArgumentOutOfRangeException(message));
            }

            public static void Equals<T>(T lhs, T rhs)
            {
                // Qualified as object.Equals so the call reaches the static null-safe comparison
                // rather than this method of the same name. Two nulls compare equal; one null does
                // not.
                True(object.Equals(lhs, rhs));
            }

            public static void Equals<T>(T lhs, T rhs, string message)
            {
                True(object.Equals(lhs, rhs), message);
            }

            public static void NotEquals<T>(T lhs, T rhs)
            {
                False(object.Equals(lhs, rhs));
            }

            public static void NotEquals<T>(T lhs, T rhs, string message)
            {
                False(object.Equals(lhs, rhs), message);
            }
        }

        /// <summary>
        /// Each check here ends in an InvalidOperationException, the type used when the object or
        /// program is in the wrong state for a call.
        /// </summary>
        public static class Operation
        {
            public static void Fail()
            {
                // True(false) never passes, so Fail throws an InvalidOperationException every
                // time.
                True(false);
            }

            public static void Fail(string message)
            {
                True(false, message);
            }

            public static void True(bool condition)
            {
                Ensure.True<InvalidOperationException>(condition);
            }

            public static void True(bool condition, string message)
            {
                // A null or empty message routes to the parameterless overload, so the exception
                // keeps its default text; Argument.True(condition, message) has no such fallback.
                if (string.IsNullOrEmpty(message))
                {
                    True(condition);
                    return;
                }
                Ensure.True(condition, () => new InvalidOperationException(message));
            }

            public static void False(bool condition)
            {
                True(!condition);
            }

            public static void False(bool condition, string message)
            {
                True(!condition, message);
            }

            public static void NotNull(object value)
            {
                True(value != null);
            }

            public static void NotNull(object value, string message)
            {
                True(value != null, message);
            }

            public static void Null(object value)
            {
                True(value == null);
            }

            public static void Null(object value, string message)
            {
                True(value == null, message);
            }

            public static void StringIsNotNullOrEmpty(string value)
            {
                False(string.IsNullOrEmpty(value));
            }

            public static void StringIsNotNullOrEmpty(string value, string message)
            {
                False(string.IsNullOrEmpty(value), message);
            }

            public static void Range<T>(T value, T begin, T end) where T : IComparable<T>
            {
                // Same half-open rule as Argument.Range: value 2 with begin 0 and end 2 fails,
                // because only 0 and 1 lie inside. A failure is an InvalidOperationException.
                True(value.CompareTo(begin) >= 0 && value.CompareTo(end) < 0);
            }

            public static void Range<T>(T value, T begin, T end, string message) where T : IComparable<T>
            {
                True(value.CompareTo(begin) >= 0 && value.CompareTo(end) < 0, message);
            }

            public static void Equals<T>(T lhs, T rhs)
            {
                True(object.Equals(lhs, rhs));
            }

            public static void Equals<T>(T lhs, T rhs, string message)
            {
                True(object.Equals(lhs, rhs), message);
            }

            public static void NotEquals<T>(T lhs, T rhs)
            {
                False(object.Equals(lhs, rhs));
            }

            public static void NotEquals<T>(T lhs, T rhs, string message)
            {
                False(object.Equals(lhs, rhs), message);
            }
        }
    }
}
