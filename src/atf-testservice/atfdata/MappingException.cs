/*
 * Exception type that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace atfdata
{
    public class MappingException : Exception
    {
        public MappingException(string message) : base(message)
        {
        }

        public MappingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
