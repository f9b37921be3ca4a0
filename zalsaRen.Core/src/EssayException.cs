using DocumentFormat.OpenXml;

namespace zalsaRen.Core
{
    /// <summary>
    /// One formatting problem found by a checker: what is wrong and on which element of the thesis.
    /// It is a finding, never thrown.
    /// </summary>
    public class EssayException
    {
        public string Description { get; set; }
        public OpenXmlElement faultyElement { get; set; }
        public ExceptionType exceptionType { get; set; }
        public bool isError { get; set; }
        public Task task { get; set; }

        protected internal EssayException()
        {
        }

        public EssayException(ExceptionType type, string description, OpenXmlElement faultyElement, Task task, bool isError)
        {
            this.exceptionType = type;
            this.Description = description;
            this.faultyElement = faultyElement;
            this.task = task;
            this.isError = isError;
        }

        /// <summary>
        /// A problem of the whole document (such as its page layout), bound to no paragraph of it.
        /// </summary>
        public EssayException(Task task)
            : this(ExceptionType.Formatting, null, task.documentStructure.NoWherePointer, task, true)
        {
        }

        public override string ToString()
        {
            return Description + "@" + (faultyElement == null ? "" : faultyElement.InnerText);
        }
    }
}
