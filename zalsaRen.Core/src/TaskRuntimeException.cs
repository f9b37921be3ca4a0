using System;
using System.Collections.Generic;

namespace zalsaRen.Core
{
    /// <summary>
    /// Represents an exception thrown by a Check task.
    /// </summary>
    public class TaskRuntimeException : Exception
    {
        /// <summary>
        /// Holds the collection of exceptions that have occured during Check's execution.
        /// </summary>
        public ICollection<Exception> RuntimeExceptions { get; set; }
        /// <summary>
        /// The exception message.
        /// </summary>
        public override string Message
        {
            // The message is fixed and ignores any message passed at construction, so details must
            // be read from RuntimeExceptions.
            get
            {
                // RuntimeExceptions has no initializer and stays null until a caller sets it.
                return "zalsaRen Checker Runtime exceptions have occured. Check RuntimeExceptions for more information.";
            }
        }
    }

    /// <summary>
    /// Holds a set of <see cref="TaskRuntimeException"/> instances.
    /// </summary>
    public class TaskRuntimeExceptionCollection : System.Collections.ObjectModel.Collection<TaskRuntimeException>
    { }
}
