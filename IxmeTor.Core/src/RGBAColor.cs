namespace IxmeTor.Core
{
    /// <summary>
    /// Colour of a point-of-interest category; each part runs from 0 to 1.
    /// </summary>
    public class RGBAColor
    {
        public float Red { get; set; }

        public float Green { get; set; }

        public float Blue { get; set; }
    }
}
