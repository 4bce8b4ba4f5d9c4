using Welririx.Core.Business;
using System;

namespace Welririx.Property
{
    /// <summary>
    /// A United States service address.
    /// </summary>
    public interface IUSAddress : IComponent
    {
        /// <summary>Gets or sets whether the address loads itself from the database by its key.</summary>
        bool AutoLoad { get; set; }

        /// <summary>Gets or sets the key of the address.</summary>
        int AddressKey { get; set; }

        /// <summary>Gets or sets the street (house) number.</summary>
        String StreetNumber { get; set; }

        /// <summary>Gets or sets the street name.</summary>
        String StreetName { get; set; }

        /// <summary>Gets the street suffix.</summary>
        ICode Suffix { get; }

        /// <summary>Gets the street pre-direction.</summary>
        ICode PreDirection { get; }

        /// <summary>Gets or sets the city.</summary>
        String City { get; set; }

        /// <summary>Gets or sets the state.</summary>
        String State { get; set; }

        /// <summary>Gets or sets the ZIP code.</summary>
        String ZIP { get; set; }
    }
}
