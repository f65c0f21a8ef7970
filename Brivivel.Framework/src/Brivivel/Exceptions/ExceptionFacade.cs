using System;

namespace Brivivel.Exceptions
{
    /// <summary>
    /// The application's own exception: a message meant for the user, optionally with the cause.
    /// </summary>
    [Serializable]
    public class ExceptionFacade : Exception
    {
        public ExceptionFacade(string message)
            : base(message)
        {
        }

        public ExceptionFacade(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
