using Welririx.Core.Business;
using System;
using System.Data;

namespace Welririx.Property
{
    /// <summary>
    /// A United States service address held in one row of an address table, with the same columns that the batch validation updates.
    /// </summary>
    public class USAddress : Component, IUSAddress
    {
        /// <summary>
        /// Initializes a new instance of the USAddress class over the given row.
        /// </summary>
        /// <param name="row">The row that holds the address.</param>
        public USAddress(DataRow row) : base(row)
        {
            Suffix = new ColumnCode(this, "SUFFIX");
            PreDirection = new ColumnCode(this, "PREDIR");
        }

        /// <summary>Gets or sets whether the address loads itself from the database by its key; there is none here to load from.</summary>
        public bool AutoLoad { get; set; }

        /// <summary>Gets or sets the key of the address.</summary>
        public int AddressKey { get; set; }

        /// <summary>Gets or sets the STNO column.</summary>
        public String StreetNumber
        {
            get { return GetString("STNO"); }
            set { SetProperty("STNO", value); }
        }

        /// <summary>Gets or sets the STNAME column.</summary>
        public String StreetName
        {
            get { return GetString("STNAME"); }
            set { SetProperty("STNAME", value); }
        }

        /// <summary>Gets the SUFFIX column as a code.</summary>
        public ICode Suffix { get; }

        /// <summary>Gets the PREDIR column as a code.</summary>
        public ICode PreDirection { get; }

        /// <summary>Gets or sets the CITY column.</summary>
        public String City
        {
            get { return GetString("CITY"); }
            set { SetProperty("CITY", value); }
        }

        /// <summary>Gets or sets the STATE column.</summary>
        public String State
        {
            get { return GetString("STATE"); }
            set { SetProperty("STATE", value); }
        }

        /// <summary>Gets or sets the ZIP column.</summary>
        public String ZIP
        {
            get { return GetString("ZIP"); }
            set { SetProperty("ZIP", value); }
        }

        /// <summary>
        /// A code held in one column of the address.
        /// </summary>
        private class ColumnCode : ICode
        {
            private readonly IComponent _address;
            private readonly String _column;

            public ColumnCode(IComponent address, String column)
            {
                _address = address;
                _column = column;
            }

            public String Code
            {
                get { return (String)_address.GetProperty(_column); }
                set { _address.SetProperty(_column, value); }
            }
        }
    }
}
