/*
 * Base for converters that turn an object and options into a string.
 */
using System;

namespace WordToMarkdown.Converters
{
    public abstract class Converter
    {
        public abstract string Convert(Object input, GenerationOptions generationOptions);
    }
}
