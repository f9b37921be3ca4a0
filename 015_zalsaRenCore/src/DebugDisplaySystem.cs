using System;

namespace zalsaRen.Core
{
    /// <summary>
    /// Prints Title in a 60-character star banner, then OutPut in boxed lines of 56 columns. A null
    /// Title or OutPut throws NullReferenceException.
    /// </summary>
    class DebugDisplaySystem
    {
        public string OutPut;
        public string Title;

        public void DisplayToConsole()
        {
            string init = this.Title;
            int initLength = init.Length;
            // For a title of length 10: PadLeft(25) adds 15 stars, PadRight(25) adds none, and
            // PadRight(60) fills to 60.
            init = init.PadLeft((60 - initLength) / 2, '*');
            init = init.PadRight((60 - initLength) / 2, '*');
            init = init.PadRight(60, '*');
            Console.WriteLine(init);
            int pIndex = 0;
            bool isLastLine = false;
            int tLength = this.OutPut.Length;
            int nLine = 0;


            while (true)
            {
                if (isLastLine)
                {
                    
                    Console.WriteLine("\n" + "".PadLeft(30, '*') + "".PadRight(30, '*') + "\n\n");
                return;
                }
                Console.Write("* ");
                try
                {
                    for (int i = 0; i < 56; i++)
                    {

                        Console.Write(this.OutPut[pIndex + nLine * 56]);
                        // Characters above 255 count as two columns, so such a line holds fewer
                        // characters.
                        if (OutPut[pIndex + nLine * 56] > 255) { i++; }
                        pIndex++;
                    }
                    pIndex = 0;
                    Console.Write(" *\n");
                }
                catch
                {
                    try
                    {
                        Console.Write(this.OutPut.Substring(nLine * 56, 56 - pIndex) + " *".PadLeft(58 - pIndex, ' '));
                    }
                    catch
                    {
                        Console.Write(" *".PadLeft(58 - pIndex, ' '));
                    }

                    isLastLine = true;
                }
                nLine++;
            }
        }
    }
}
