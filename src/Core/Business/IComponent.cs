using System;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A business object whose properties can be reached by name.
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// Gets the value of the named property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <returns>The value, or null when it has none.</returns>
        object GetProperty(String name);

        /// <summary>
        /// Sets the value of the named property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value; null clears it.</param>
        void SetProperty(String name, object value);
    }

    /// <summary>
    /// A coded value, such as a street suffix or direction.
    /// </summary>
    public interface ICode
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        String Code { get; set; }
    }
}
