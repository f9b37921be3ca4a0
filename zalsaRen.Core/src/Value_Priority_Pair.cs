/*
 * Pairs an arbitrary value with a priority so that sorting puts higher priorities first.
 */
using System;

namespace zalsaRen.Core
{
    public struct Value_Priority_Pair : IComparable<Value_Priority_Pair>, IComparable
    {
        public object value;
        public double priority;

        /// <summary>
        /// Descending by priority: 0.9 against 0.5 gives -1, so the 0.9 pair comes first.
        /// </summary>
        public int CompareTo(Value_Priority_Pair other)
        {
            if (priority > other.priority)
            {
                return -1;
            }
            else if (priority == other.priority)
            {
                return 0;
            }
            else
                return 1;
        }

        public int CompareTo(object o)
        {
            if (o is Value_Priority_Pair)
            {
                return this.CompareTo((Value_Priority_Pair)o);
            }
            // Anything other than a Value_Priority_Pair, null included, throws.
            throw new Exception();
        }
    }
}
