using System;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A contact, with its regular mailing address, its seasonal address and their CASS validation state.
    /// </summary>
    public interface IContact : IComponent
    {
        /// <summary>Gets or sets the first line of the mailing address.</summary>
        String AddressLine1 { get; set; }

        /// <summary>Gets or sets the second line of the mailing address.</summary>
        String AddressLine2 { get; set; }

        /// <summary>Gets or sets the city of the mailing address.</summary>
        String City { get; set; }

        /// <summary>Gets or sets the state of the mailing address.</summary>
        String State { get; set; }

        /// <summary>Gets or sets the postal code of the mailing address.</summary>
        String PostalCode { get; set; }

        /// <summary>Gets or sets the carrier route of the mailing address.</summary>
        String CarrierRoute { get; set; }

        /// <summary>Gets or sets the delivery point of the mailing address.</summary>
        String DeliveryPoint { get; set; }

        /// <summary>Gets or sets when the mailing address was last CASS validated.</summary>
        DateTime CassValidationDate { get; set; }

        /// <summary>Gets or sets the CASS version of the mailing address: 1 when validated, 0 when not.</summary>
        int CASSVersion { get; set; }

        /// <summary>Gets or sets the CASS validation status: F when the validation failed.</summary>
        String CassValidationStatus { get; set; }

        /// <summary>Gets or sets the reason for the CASS validation status.</summary>
        String CassValidationDescription { get; set; }

        /// <summary>Gets or sets the first line of the seasonal address.</summary>
        String SeasonalAddressLine1 { get; set; }

        /// <summary>Gets or sets the second line of the seasonal address.</summary>
        String SeasonalAddressLine2 { get; set; }

        /// <summary>Gets or sets the city of the seasonal address.</summary>
        String SeasonalCity { get; set; }

        /// <summary>Gets or sets the state of the seasonal address.</summary>
        String SeasonalState { get; set; }

        /// <summary>Gets or sets the postal code of the seasonal address.</summary>
        String SeasonalPostalCode { get; set; }

        /// <summary>Gets or sets the carrier route of the seasonal address.</summary>
        String SeasonalCarrierRoute { get; set; }

        /// <summary>Gets or sets the delivery point of the seasonal address.</summary>
        String SeasonalDeliveryPoint { get; set; }

        /// <summary>Gets or sets when the seasonal address was last CASS validated.</summary>
        DateTime SeasCassValidationDate { get; set; }

        /// <summary>Gets or sets the CASS version of the seasonal address: 1 when validated.</summary>
        int SeasonalCASSVersion { get; set; }

        /// <summary>Gets or sets the CASS validation status of the seasonal address: F when the validation failed.</summary>
        String SeasCassValidationStatus { get; set; }

        /// <summary>Gets or sets the reason for the CASS validation status of the seasonal address.</summary>
        String SeasCassValidationDescription { get; set; }
    }
}
