/*
 * Paper lookup ignores the name and returns A4 as 210 by 297 mm; the effective width subtracts
 * 63.6 from the width, giving 146.4 mm.
 */
using zalsaRen.Core;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
namespace zalsaRen.Interop
{
    public class PaperInformation
    {
        public static double[] GetPaperInformationByName(string name)
        {
            return new double[] { 210, 297 };
        }
        /*
         * Default value to: A4, 63.6mm padded.
         */
        public static double GetEffectivePaperWidthDefaultSettingByName(string name)
        {
            double[] PaperInfo=GetPaperInformationByName(name);
            return PaperInfo[0] - 63.6;
        }
    }
}
