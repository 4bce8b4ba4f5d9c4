using System;
using System.Data;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A business object held in one row of a data table, its properties being the row's columns.
    /// </summary>
    public class Component : IComponent
    {
        private readonly DataRow _row;

        /// <summary>
        /// Initializes a new instance of the Component class over the given row.
        /// </summary>
        /// <param name="row">The row that holds the object.</param>
        public Component(DataRow row)
        {
            _row = row;
        }

        /// <summary>
        /// Gets the value of the named column.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <returns>The value, or null for an empty (DBNull) one.</returns>
        public object GetProperty(String name)
        {
            object value = _row[name];

            return value == DBNull.Value ? null : value;
        }

        /// <summary>
        /// Sets the value of the named column.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="value">The value; null empties the column.</param>
        public void SetProperty(String name, object value)
        {
            _row[name] = value ?? DBNull.Value;
        }

        /// <summary>
        /// Gets the text of the named column.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <returns>The text, or null for an empty column.</returns>
        protected String GetString(String name)
        {
            return (String)GetProperty(name);
        }
    }
}
