// Stand-in for MarkUX's ConversionResult (outside Unity asset): the outcome of a value converter.
namespace MarkUX.ValueConverters
{
    public class ConversionResult
    {
        public bool Success;
        public object ConvertedValue;
        public string ErrorMessage;

        public ConversionResult(object convertedValue)
        {
            Success = true;
            ConvertedValue = convertedValue;
        }

        public ConversionResult(bool success, string errorMessage)
        {
            Success = success;
            ErrorMessage = errorMessage;
        }
    }
}
