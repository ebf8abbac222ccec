/*
 * Sets its own class as the converter type and inherits all conversion logic from ValueConverter.
 */
namespace MarkUX.ValueConverters
{
    public class AssetValueConverter : ValueConverter
    {
        public AssetValueConverter()
        {
            _type = typeof(AssetValueConverter);
        }
    }
}
