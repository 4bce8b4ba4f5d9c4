using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Welririx.Resources
{
    /// <summary>
    /// The client of the AddressPro web service of the Anchor Software addressing server.
    /// </summary>
    [WebServiceBinding(Name = "AnchorSoftwareAddressingSoap", Namespace = "http://tempuri.org/")]
    public class AnchorSoftwareAddressing : SoapHttpClientProtocol
    {
        /// <summary>
        /// Looks up one address and returns it standardized.
        /// </summary>
        /// <param name="inAddress">The address to look up.</param>
        /// <param name="LookupResult">Returns the result of the lookup itself: 0 when it ran.</param>
        /// <param name="outAddress">Returns the standardized address, with its return code and DPV answer.</param>
        /// <returns>0 when the call succeeded; any other value is an error.</returns>
        [SoapDocumentMethod("http://tempuri.org/StandardAddressLookup", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int StandardAddressLookup(StandardInputAddress inAddress, out int LookupResult, out StandardOutputAddress outAddress)
        {
            object[] results = Invoke("StandardAddressLookup", new object[] { inAddress });
            LookupResult = (int)results[1];
            outAddress = (StandardOutputAddress)results[2];
            return (int)results[0];
        }
    }

    /// <summary>
    /// An address sent to AddressPro.
    /// </summary>
    public class StandardInputAddress
    {
        /// <summary>Gets or sets the first address line: number, street and suffix.</summary>
        public String AddressLine1 { get; set; }

        /// <summary>Gets or sets the second address line.</summary>
        public String AddressLine2 { get; set; }

        /// <summary>Gets or sets the city.</summary>
        public String City { get; set; }

        /// <summary>Gets or sets the state.</summary>
        public String State { get; set; }

        /// <summary>Gets or sets the ZIP code.</summary>
        public String ZIPCode { get; set; }
    }

    /// <summary>
    /// An address as AddressPro standardized it.
    /// </summary>
    public class StandardOutputAddress
    {
        /// <summary>Gets or sets the return code of the lookup: which parts of the address matched.</summary>
        public int ReturnCode { get; set; }

        /// <summary>Gets or sets the delivery point validation answer (Y when the address is deliverable).</summary>
        public String DPVA { get; set; }

        /// <summary>Gets or sets the first address line.</summary>
        public String AddressLine1 { get; set; }

        /// <summary>Gets or sets the second address line.</summary>
        public String AddressLine2 { get; set; }

        /// <summary>Gets or sets the city.</summary>
        public String City { get; set; }

        /// <summary>Gets or sets the state.</summary>
        public String State { get; set; }

        /// <summary>Gets or sets the ZIP code.</summary>
        public String ZIPCode { get; set; }

        /// <summary>Gets or sets the primary (house) number.</summary>
        public String StdPriNum { get; set; }

        /// <summary>Gets or sets the pre-direction.</summary>
        public String StdPreDir { get; set; }

        /// <summary>Gets or sets the street name.</summary>
        public String StdStreetName { get; set; }

        /// <summary>Gets or sets the street suffix.</summary>
        public String StdSuffix { get; set; }

        /// <summary>Gets or sets the carrier route.</summary>
        public String CarrierRouteID { get; set; }

        /// <summary>Gets or sets the delivery point.</summary>
        public String DeliveryPoint { get; set; }
    }
}
