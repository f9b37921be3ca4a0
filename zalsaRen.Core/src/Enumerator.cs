/*
 * Enumerations for the application that produced a document and for the category under which an
 * essay exception is reported.
 */
using System;
namespace zalsaRen.Core
{
    public enum HostApplications//多种靠Positional Tracking技术实现的论文格式检测;
    {
        MsOfficeUnknown, MsOffice2013, MsOffice2010, MsOffice2007, MsOffice2003, OpenOffice, WPS, OpenXmlUnknown, Unknown, NonOpenXml
    }

    [Flags]
    public enum ExceptionType
    {
        Element, ElementSequence, Alignment, Font, Signature, Formatting,
        Syntactic, Refernce, Bibliography, TablePicturePlacemnt, Equation
    };

}
