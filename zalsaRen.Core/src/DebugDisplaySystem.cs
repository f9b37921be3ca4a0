/*
 * Prints a titled text box, 60 columns wide, to the console for timing reports and exception
 * listings. DisplayToConsole writes a star banner holding Title, wraps OutPut into rows framed by
 * "* " and " *", then ends with a row of 60 stars. Both fields must be set before the call, since
 * a null Title throws at its Length.
 */
using System;

namespace zalsaRen.Core
{
    class DebugDisplaySystem
    {
        public string OutPut;
        public string Title;

        public void DisplayToConsole()
        {
            string banner = this.Title;
            int titleLength = banner.Length;
            // Example: Title "Exception" (9 characters) gives width (60 - 9) / 2 = 25, so PadLeft
            // adds 16 stars, the next PadRight changes nothing and the last PadRight adds 35
            // stars. A title over 61 characters gives a negative width and PadLeft throws.
            banner = banner.PadLeft((60 - titleLength) / 2, '*');
            banner = banner.PadRight((60 - titleLength) / 2, '*');
            banner = banner.PadRight(60, '*');
            Console.WriteLine(banner);
            int pIndex = 0;
            bool isLastLine = false;
            int start = 0; // characters of OutPut printed on the lines before
            int columns = 0;


            // Each pass writes one row. The row that reads past the end of OutPut is cut short by
            // the index exception below, which also marks it as the last.
            while (true)
            {
                if (isLastLine)
                {
                    
                    Console.WriteLine("\n" + "".PadLeft(30, '*') + "".PadRight(30, '*') + "\n\n");
                return;
                }
                Console.Write("* ");
                columns = 0;
                try
                {
                    for (int i = 0; i < 56; i++)
                    {

                        // Characters above 255 count as two columns, so such a line holds fewer
                        // characters; one that would pass column 56 begins the next line.
                        if (OutPut[start + pIndex] > 255 && ++i == 56) { break; }
                        Console.Write(this.OutPut[start + pIndex]);
                        pIndex++;
                        // columns is the width used so far on this row; a wide character leaves i
                        // one higher, so it counts twice.
                        columns = i + 1;
                    }
                    start += pIndex;
                    pIndex = 0;
                    // Right border: 56 columns used gives PadLeft(2), just " *", for 60 in all; 10
                    // columns used gives 46 spaces before the star.
                    Console.Write(" *".PadLeft(58 - columns, ' ') + "\n");
                }
                catch
                {
                    // Reading past the end of OutPut lands here, as does a null OutPut. The
                    // partial row is closed without a newline, and the closing row's leading
                    // newline supplies it.
                    Console.Write(" *".PadLeft(58 - columns, ' '));

                    isLastLine = true;
                }
            }
        }
    }
}
