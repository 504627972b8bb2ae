// Stand-in for NationalInstruments.Restricted.ExceptionBuilderBase (not served as a package): the builders of
// standard exceptions that NationalInstruments.Tdms calls.
using System;
using System.ComponentModel;
using System.Globalization;

namespace NationalInstruments.Restricted
{
    public abstract class ExceptionBuilderBase
    {
        protected ExceptionBuilderBase()
        {
        }

        public static Exception ArgumentNull(string parameterName)
        {
            return new ArgumentNullException(parameterName);
        }

        public static Exception EmptyString(string parameterName)
        {
            return new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} is an empty string.", parameterName), parameterName);
        }

        public static Exception InvalidArgument(string message)
        {
            return new ArgumentException(message);
        }

        public static Exception ArgumentOutOfRange(string message)
        {
            return new ArgumentOutOfRangeException(null, message);
        }

        public static Exception IndexOutOfRange(string message)
        {
            return new IndexOutOfRangeException(message);
        }

        public static Exception InvalidEnumArgument(string argumentName, int invalidValue, Type enumClass)
        {
            return new InvalidEnumArgumentException(argumentName, invalidValue, enumClass);
        }

        public static Exception InvalidOperation(string message)
        {
            return new InvalidOperationException(message);
        }

        public static Exception NotSupported()
        {
            return new NotSupportedException();
        }

        public static Exception NotSupported(string message)
        {
            return new NotSupportedException(message);
        }

        public static Exception ObjectDisposed(string message)
        {
            return new ObjectDisposedException(null, message);
        }

        public static Exception TypedCollectionDoesNotSupportType(Type collectionType, object value)
        {
            return new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                "The collection holds only {0} items, not {1}.", collectionType.Name, value.GetType().Name));
        }

        /// <summary>Writes the exception's message to the trace listeners and hands the exception back.</summary>
        public static Exception Trace(Exception exception)
        {
            System.Diagnostics.Trace.WriteLine(exception.Message, exception.GetType().FullName);
            return exception;
        }
    }
}
