/*
 * Reflection-based filler that creates missing objects and gives null StringValue and Int32Value
 * properties default values. It is marked Obsolete with error set to true, so any call to it fails
 * to compile.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core;


#pragma warning disable 1591

namespace zalsaRen.Interop
{
    internal class _InitializationUtilities
    {
    
        [Obsolete("this method is no longer available, try InitializationService.GetObjectInitialized instead", true)]
        public static void InitializeComponentsByObjectsAndTypes(object[] o, Type[] types)
        {
            // o and types are matched by index. A null o[c] needs types[c] to have a public
            // parameterless constructor.
            for (int c = 0; c < o.Length; c++)
            {
                if (o[c] == null)
                {
                    o[c] = Activator.CreateInstance(types[c]);
                }
                PropertyInfo hp; PropertyInfo[] p = o[c].GetType().GetProperties();
                for (int i = 0; i < p.Length; i++)
                {
                    hp = p[i];
                    // Only properties that are still null are set, so values already present
                    // remain.
                    if (hp.GetValue(o[c], null) == null)
                    {
                        if (hp.PropertyType == typeof(StringValue))
                        {
                            // "Val" gets "21" and other StringValue properties get "0". LeftChars
                            // and RightChars stay null.
                            if (hp.Name == "Val") hp.SetValue(o[c], new StringValue("21"), null);
                            else
                            if(hp.Name != "LeftChars" && hp.Name != "RightChars")  hp.SetValue(o[c], new StringValue("0"), null);
                        }
                        if (hp.PropertyType == typeof(Int32Value)) { hp.SetValue(o[c], new Int32Value(0), null); }

                    }
                }
            }
        }

        
    }
}
#pragma warning restore 1591
