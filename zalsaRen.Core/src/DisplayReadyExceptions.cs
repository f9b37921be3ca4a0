using System.Collections.Generic;
using System.Text;

namespace zalsaRen.Core
{
    /// <summary>
    /// A <see cref="EssayException"/> stored in a linked list structure. 
    /// </summary>
    public class ChainedException
    {
        /// <summary>
        /// This list holds all exceptions that belong to the collection that contains this instance.
        /// </summary>
        public LinkedList<EssayException> ChainedExceptions = new LinkedList<EssayException>();

        /// <summary>
        /// Iterates all child exceptions and produces a string containing all their messages.
        /// </summary>
        /// <returns>A string containing all messages of the child exceptions.</returns>
        public override string ToString()
        {
            // A StringBuilder avoids a new string per element when the chain is long.
            StringBuilder sb = new StringBuilder();
            // Each element is appended using its own ToString, so the result joins them with no
            // separator; an empty list yields an empty string.
            foreach (EssayException ex in this.ChainedExceptions)
                sb.Append(ex);
            return sb.ToString();
        }
    }

    /// <summary>
    /// A list of <see cref="ChainedException"/> instances ready for display.
    /// </summary>
    public class DisplayReadyExceptionCollection : List<ChainedException>
    {
    }
}
