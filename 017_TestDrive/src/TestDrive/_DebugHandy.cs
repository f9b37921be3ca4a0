using zalsaRen.Core.DocumentStructure;
using zalsaRen.Core;
using System.IO;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Text;
using System.Reflection;
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using zalsaRen.Checkers;

namespace TestDrive
{
    static class _DebugHandy
    {
        /// <summary>
        /// Writes the inner text of every public Paragraph or List&lt;Paragraph&gt; field to a
        /// fixed file, one line per paragraph.
        /// </summary>
        public static void Serialize(DocumentStructure ds)
        {
            var p = new StringBuilder();
            var fs = ds.GetType().GetFields();
            foreach (var f in fs)
            {
                var v = f.GetValue(ds);
                // The list named maindocumentbody, matched in any case, falls to the else branch.
                // There the Paragraph cast yields null, so the whole body is never dumped.
                if (v != null && v.GetType() == typeof(List<Paragraph>) && f.Name.ToLowerInvariant() != "maindocumentbody")
                {
                    var v2 = v as List<Paragraph>;
                    p.Append(f.Name + "\r\n");
                    foreach (var v3 in v2)
                    {
                        p.Append(v3.InnerText + "\r\n");

                    }
                }
                else
                {
                    var v2 = v as Paragraph;
                    if (v2 != null)
                    {
                        p.Append(v2.InnerText + "\r\n");
                    }
                }
            }

            // File.Create overwrites any earlier result file.
            var w = new StreamWriter(File.Create(@"g:\testdrive\result.txt"));
            w.WriteLine(p.ToString());
            w.Dispose();
        }
    }
}
