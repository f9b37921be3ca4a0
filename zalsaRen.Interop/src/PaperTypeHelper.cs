using System;
using System.Linq;

namespace zalsaRen.Interop
{
    public class PaperTypeHelper
    {
        public class PaperType
        {
            public string Name { get; set; } //Name Convention From MSDN [MS-DOC].pdf [section 2.9.225]
            public Double Width { get; set; } //In mm
            public Double Height { get; set; }//In mm
        }

        /// <summary>
        /// Width and height are in millimetres.
        /// </summary>
        private static PaperType[] paperTypes = new PaperType[] { //全纸型表（colapsed from MSDN [MS-DOC].pdf [section 2.9.225]）
            new PaperType { Name = "A4", Width = 210.0d, Height = 297.0d } //Default value
        };

        public static PaperType GetPaperType(string name)
        {
            // First throws InvalidOperationException when no entry matches the name, including a
            // null name.
            return paperTypes.Where(paper => paper.Name == name).First();
        }
    }
}
