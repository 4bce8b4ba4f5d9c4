/*
 * Exposes one contact row as typed properties, each bound to a fixed column name. Reads go through
 * the base class's GetString or GetProperty, and writes go through SetProperty. The columns form
 * two parallel groups with the same shape. One is the mailing address with its CASS date, version,
 * status and description. The other is the seasonal address, which uses the same names with a SEAS
 * prefix. The job tests check that the contact and seasonal jobs touch only their own group, so a
 * change to one group's column name leaves the other group's data as it was.
 */
using System;
using System.Data;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A contact held in one row of a contact table, with the same columns that the batch validation updates.
    /// </summary>
    public class Contact : Component, IContact
    {
        /// <summary>
        /// Initializes a new instance of the Contact class over the given row.
        /// </summary>
        /// <param name="row">The row that holds the contact.</param>
        public Contact(DataRow row) : base(row)
        {
        }

        /// <summary>Gets or sets the ADDR1 column.</summary>
        public String AddressLine1
        {
            // String columns are read through GetString, while the date and number columns below
            // are read through GetProperty and then converted.
            get { return GetString("ADDR1"); }
            set { SetProperty("ADDR1", value); }
        }

        /// <summary>Gets or sets the ADDR2 column.</summary>
        public String AddressLine2
        {
            get { return GetString("ADDR2"); }
            set { SetProperty("ADDR2", value); }
        }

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
        public String PostalCode
        {
            get { return GetString("ZIP"); }
            set { SetProperty("ZIP", value); }
        }

        /// <summary>Gets or sets the CARRT column.</summary>
        public String CarrierRoute
        {
            get { return GetString("CARRT"); }
            set { SetProperty("CARRT", value); }
        }

        /// <summary>Gets or sets the DPC column.</summary>
        public String DeliveryPoint
        {
            get { return GetString("DPC"); }
            set { SetProperty("DPC", value); }
        }

        /// <summary>Gets or sets the CASSVALIDATIONDT column.</summary>
        public DateTime CassValidationDate
        {
            // If GetProperty returns null, Convert.ToDateTime yields DateTime.MinValue. A string
            // value is parsed with the current culture.
            get { return Convert.ToDateTime(GetProperty("CASSVALIDATIONDT")); }
            // The DateTime is stored as is. The conversion happens only on the read side.
            set { SetProperty("CASSVALIDATIONDT", value); }
        }

        /// <summary>Gets or sets the CASSVER column.</summary>
        public int CASSVersion
        {
            // The value may come back as text, for example "1" from a row filled from XML.
            // Convert.ToInt32 parses that text, so "1" gives 1, and a null gives 0.
            get { return Convert.ToInt32(GetProperty("CASSVER")); }
            set { SetProperty("CASSVER", value); }
        }

        /// <summary>Gets or sets the CASSVALIDATIONSTATUS column.</summary>
        public String CassValidationStatus
        {
            // The job tests expect "F" here after a failed validation and an empty string after a
            // successful contact batch, so callers should not treat an empty value as missing.
            get { return GetString("CASSVALIDATIONSTATUS"); }
            set { SetProperty("CASSVALIDATIONSTATUS", value); }
        }

        /// <summary>Gets or sets the CASSVALIDATIONDESC column.</summary>
        public String CassValidationDescription
        {
            get { return GetString("CASSVALIDATIONDESC"); }
            set { SetProperty("CASSVALIDATIONDESC", value); }
        }

        /// <summary>Gets or sets the SEASADDR1 column.</summary>
        public String SeasonalAddressLine1
        {
            // From here on the properties repeat the mailing group over the SEAS-prefixed columns.
            // The seasonal jobs write only these columns and leave ADDR1 and the other mailing
            // columns unchanged.
            get { return GetString("SEASADDR1"); }
            set { SetProperty("SEASADDR1", value); }
        }

        /// <summary>Gets or sets the SEASADDR2 column.</summary>
        public String SeasonalAddressLine2
        {
            get { return GetString("SEASADDR2"); }
            set { SetProperty("SEASADDR2", value); }
        }

        /// <summary>Gets or sets the SEASCITY column.</summary>
        public String SeasonalCity
        {
            get { return GetString("SEASCITY"); }
            set { SetProperty("SEASCITY", value); }
        }

        /// <summary>Gets or sets the SEASSTATE column.</summary>
        public String SeasonalState
        {
            get { return GetString("SEASSTATE"); }
            set { SetProperty("SEASSTATE", value); }
        }

        /// <summary>Gets or sets the SEASZIP column.</summary>
        public String SeasonalPostalCode
        {
            get { return GetString("SEASZIP"); }
            set { SetProperty("SEASZIP", value); }
        }

        /// <summary>Gets or sets the SEASCARRT column.</summary>
        public String SeasonalCarrierRoute
        {
            get { return GetString("SEASCARRT"); }
            set { SetProperty("SEASCARRT", value); }
        }

        /// <summary>Gets or sets the SEASDPC column.</summary>
        public String SeasonalDeliveryPoint
        {
            get { return GetString("SEASDPC"); }
            set { SetProperty("SEASDPC", value); }
        }

        /// <summary>Gets or sets the SEASCASSVALIDATIONDT column.</summary>
        public DateTime SeasCassValidationDate
        {
            // This read has the same null and parse behaviour as CassValidationDate, applied to
            // the seasonal date column.
            get { return Convert.ToDateTime(GetProperty("SEASCASSVALIDATIONDT")); }
            set { SetProperty("SEASCASSVALIDATIONDT", value); }
        }

        /// <summary>Gets or sets the SEASCASSVER column.</summary>
        public int SeasonalCASSVersion
        {
            // This column is converted the same way as CASSVER, so "1" gives 1 and a null gives 0.
            get { return Convert.ToInt32(GetProperty("SEASCASSVER")); }
            set { SetProperty("SEASCASSVER", value); }
        }

        /// <summary>Gets or sets the SEASCASSVALIDATIONSTATUS column.</summary>
        public String SeasCassValidationStatus
        {
            get { return GetString("SEASCASSVALIDATIONSTATUS"); }
            set { SetProperty("SEASCASSVALIDATIONSTATUS", value); }
        }

        /// <summary>Gets or sets the SEASCASSVALIDATIONDESC column.</summary>
        public String SeasCassValidationDescription
        {
            get { return GetString("SEASCASSVALIDATIONDESC"); }
            set { SetProperty("SEASCASSVALIDATIONDESC", value); }
        }
    }
}
