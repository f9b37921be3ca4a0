/*
 * Reflectively reads the object's Val property, then that value's Value property cast to T,
 * returning false instead of throwing.
 */
using System.Reflection;

namespace cyreFen.Agility.OpenXml
{
    public static class ValHelper
    {
        public static bool TryGetValue<T>(object o, out T value)
        {
            value = default(T);
            try {
                PropertyInfo p = o.GetType().GetProperty("Val");
                object v = p.GetValue(o, null);
                value = (T)v.GetType().GetProperty("Value").GetValue(v, null);
                return true;
            } catch {
                // A missing property, a null Val or a failed cast lands here, leaving value at
                // default(T).
                return false;
            }
        }
    }
}
