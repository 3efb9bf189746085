// Stand-in for the Forks framework's argument checks (Forks.Utils), written from the project's calls.
using System;

namespace Forks.Utils {

    public static class PCheck {

        public static void IsNotNull(object value) {
            IsNotNull(value, "value is null");
        }

        public static void IsNotNull(object value, string message, params object[] args) {
            IsTrue(value != null, message, args);
        }

        public static void IsNotNullA(object value, string name) {
            if (value == null) {
                throw new ParameterCheckException("argument '" + name + "' is null");
            }
        }

        public static void IsTrue(bool condition, string message, params object[] args) {
            if (!condition) {
                throw new ParameterCheckException(Format(message, args));
            }
        }

        public static void IsTrue(bool condition) {
            IsTrue(condition, "condition is false");
        }

        public static void Assert(bool condition) {
            IsTrue(condition, "assertion failed");
        }

        public static void Assert(bool condition, string message, params object[] args) {
            IsTrue(condition, message, args);
        }

        public static void IsFalse(bool condition, string message, params object[] args) {
            IsTrue(!condition, message, args);
        }

        public static void IsNull(object value) {
            IsNull(value, "value is not null");
        }

        public static void IsNull(object value, string message, params object[] args) {
            IsTrue(value == null, message, args);
        }

        public static void Fail(string message, params object[] args) {
            throw new ParameterCheckException(Format(message, args));
        }

        public static void UnknownEnumValue(object value) {
            throw new ParameterCheckException("unknown enum value " + value + (value == null ? "" : " of " + value.GetType().FullName));
        }

        internal static string Format(string message, object[] args) {
            return args == null || args.Length == 0 ? message : string.Format(message, args);
        }
    }

    /// <summary>Checks of the program's state at run time; a failure is an InvalidOperationException.</summary>
    public static class RCheck {

        public static void True(bool condition, string message, params object[] args) {
            if (!condition) {
                throw new InvalidOperationException(PCheck.Format(message, args));
            }
        }

        public static void Assert(bool condition, string message, params object[] args) {
            True(condition, message, args);
        }
    }

    public class ParameterCheckException : Exception {

        public ParameterCheckException(string message)
            : base(message) {
        }
    }
}
