using System;

namespace PrineRix.MediaPadEvaporative
{
    /// <summary>
    /// Marked serializable so instances can be stored or passed along with other cooling equipment
    /// data; every public property is an auto-property, so all four values are serialized with no
    /// custom handling.
    /// </summary>
    [Serializable()]
    public class BasicMediaPadGeometry
    {
        /// <summary>
        /// Gets and sets the model of the media pad.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets and sets the thickness of the media pad in units of inches
        /// </summary>
        public int PadThickness { get; set; }

        /// <summary>
        /// Gets and sets the external width of the media pad in units of inches.
        /// </summary>
        public double ExternalWidth { get; set; }

        /// <summary>
        /// Gets and sets the external height of the media pad in units of inches.
        /// </summary>
        public double ExternalHeight { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BasicMediaPadGeometry() { }

        /// <summary>
        /// Stores the four values as given, with no range or null checks; a null model or zero or
        /// negative sizes are kept unchanged.
        /// </summary>
        public BasicMediaPadGeometry(string model, int padThickness, double externalWidth, double externalHeight)
        {
            Model = model;
            PadThickness = padThickness;
            ExternalWidth = externalWidth;
            ExternalHeight = externalHeight;
        }
    }
}
