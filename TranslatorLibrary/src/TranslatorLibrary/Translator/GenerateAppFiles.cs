/*
 * Declares GenerateAppFiles, an internal class with no fields or methods.
 */
namespace TranslatorLibrary.Translator
{
    class GenerateAppFiles
    {

    }
}
