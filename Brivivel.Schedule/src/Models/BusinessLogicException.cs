/*
 * Exception that carries only a message, passed to the base class.
 */
using System;

namespace Brivivel.Schedule.Models
{
    public class BusinessLogicException : Exception
    {
        public BusinessLogicException(string message) : base(message)
        { 
        }
    }
}
