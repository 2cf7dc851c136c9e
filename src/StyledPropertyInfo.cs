using System;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Defines a styled property.
    /// </summary>
    public class StyledPropertyInfo: PropertyAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StyledPropertyInfo"/> class.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="type">Property type.</param>
        public StyledPropertyInfo(string name, Type type)
        {
            // Name is the key in the collection's Properties. SetPropertyValue checks each
            // non-null value against PropertyType.
            Name = name;
            PropertyType = type;
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public Type PropertyType { get; private set; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string Name { get; private set; }
    }
}
