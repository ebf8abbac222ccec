// Stand-in for MarkUX's layout value types ElementSize, ElementSizeUnit and Margin (outside Unity asset).
namespace MarkUX
{
    public enum ElementSizeUnit
    {
        Pixels,
        Elements,
        Percents
    }

    /// <summary>A length in pixels, elements (View.ElementPixels pixels each) or percent of the parent.</summary>
    public class ElementSize
    {
        public float Value;
        public ElementSizeUnit Unit;

        public ElementSize()
        {
        }

        public ElementSize(float value, ElementSizeUnit unit)
        {
            Value = value;
            Unit = unit;
        }

        /// <summary>The length in pixels, given the parent's length for percent values.</summary>
        public float ToPixels(float parentPixels)
        {
            switch (Unit)
            {
                case ElementSizeUnit.Elements:
                    return Value * View.ElementPixels;
                case ElementSizeUnit.Percents:
                    return Value / 100f * parentPixels;
                default:
                    return Value;
            }
        }

        public override string ToString() => Value + " " + Unit;
    }

    /// <summary>Four edge lengths, used for a view's offset from its place in the layout.</summary>
    public class Margin
    {
        public ElementSize Left = new ElementSize();
        public ElementSize Top = new ElementSize();
        public ElementSize Right = new ElementSize();
        public ElementSize Bottom = new ElementSize();
    }
}
