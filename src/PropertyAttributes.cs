using System;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// The base class of property definitions such as <see cref="StyledPropertyInfo"/>.
    /// </summary>
    public class PropertyAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAttributes"/> class.
        /// </summary>
        public PropertyAttributes()
        {
        }
    }
}
