/*
 * Runs each job once on its sample file through AnchorHost.Start and checks the exit code and
 * chosen column values of the first table written back. The single-record jobs (address,
 * component, contact, seasonal) are expected to exit with 1. The batch jobs (addresses, contacts,
 * seasonals, presort) are expected to exit with 0.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// One test a job, run as the README's start runs it on the sample files, against the Anchor server stand-in.
    /// </summary>
    [Collection("Anchor server")]
    public class JobTests
    {
        /// <summary>
        /// Returns the row's values in the order the columns are given, so the expected arrays in
        /// the tests list columns in the same order. A missing column makes row[c] throw.
        /// </summary>
        internal static object[] Values(DataRow row, params String[] columns)
        {
            return columns.Select(c => row[c]).ToArray();
        }

        internal static DataTable Run(int exitCode, params String[] arguments)
        {
            Tuple<int, DataSet, String> run = AnchorHost.Start(arguments);

            // The program's last error line becomes the assertion message, so a wrong exit code
            // shows the program's own result text.
            Assert.True(exitCode == run.Item1, run.Item3);
            return run.Item2.Tables[0];
        }

        [Fact]
        public void AddressIsStandardizedByAddressPro()
        {
            DataRow row = Run(1, "address", "addresses.xml").Rows[0];

            Assert.Equal(new object[] { "123", "MAIN", "ST", "SPRINGFIELD", "IL", "62701" }, Values(row, "STNO", "STNAME", "SUFFIX", "CITY", "STATE", "ZIP"));
        }

        [Fact]
        public void ComponentGetsAddressCarrierRouteDeliveryPointAndVersion()
        {
            // The component job takes the column names to fill as extra arguments after the sample
            // file.
            DataRow row = Run(1, "component", "contacts.xml", "ADDR1", "ADDR2", "CITY", "STATE", "ZIP", "CARRT", "CASSVALIDATIONDT", "DPC", "CASSVER").Rows[0];

            Assert.Equal(new object[] { "500 W WASHINGTON BLVD", "STE 200", "CHICAGO", "00", "1" }, Values(row, "ADDR1", "ADDR2", "CITY", "DPC", "CASSVER"));
            // Only the shape of the carrier route is checked, as a C followed by three digits, not
            // its exact value.
            Assert.Matches("^C[0-9]{3}$", (String)row["CARRT"]);
        }

        [Fact]
        public void ContactIsStandardizedOrMarkedFailed()
        {
            DataTable table = Run(1, "contact", "contacts.xml");

            Assert.Equal(new object[] { "500 W WASHINGTON BLVD", "60607", "00", "1" }, Values(table.Rows[0], "ADDR1", "ZIP", "DPC", "CASSVER"));
            // The second contact fails. Its version drops to "0" and the description carries the
            // server's return code.
            Assert.Equal(new object[] { "0", "F", "Could not validate address.  Return Code: 15" }, Values(table.Rows[1], "CASSVER", "CASSVALIDATIONSTATUS", "CASSVALIDATIONDESC"));
        }

        [Fact]
        public void SeasonalAddressIsStandardizedOrMarkedFailed()
        {
            DataTable table = Run(1, "seasonal", "contacts.xml");

            // ADDR1 keeps the sample's lower-case text, which shows that the seasonal job left the
            // mailing columns alone.
            Assert.Equal(new object[] { "77 OCEAN DR", "MIAMI BEACH", "FL", "77", "1", "500 w. washington boulevard" }, Values(table.Rows[0], "SEASADDR1", "SEASCITY", "SEASSTATE", "SEASDPC", "SEASCASSVER", "ADDR1"));
            // On the failed seasonal row the mailing status and description stay DBNull, not empty
            // strings.
            Assert.Equal(new object[] { "F", "Could not validate address.  Return Code: 30", DBNull.Value, DBNull.Value }, Values(table.Rows[1], "SEASCASSVALIDATIONSTATUS", "SEASCASSVALIDATIONDESC", "CASSVALIDATIONSTATUS", "CASSVALIDATIONDESC"));
        }

        [Fact]
        public void AddressBatchMarksEachAddressValidOrUndeliverable()
        {
            DataTable table = Run(0, "addresses", "addresses.xml");

            // The three sample addresses cover one valid address, one that fails on footnotes, and
            // one with a bad street number.
            Assert.Equal(new object[] { "123", "N", "MAIN", "ST", "62701", "Y" }, Values(table.Rows[0], "STNO", "PREDIR", "STNAME", "SUFFIX", "ZIP", "CASSISVALID"));
            Assert.Equal(new object[] { "N", "F", "Unable to validate.  CASS Footnote: NO ZIP  DPV Footnote: A1" }, Values(table.Rows[1], "CASSISVALID", "CASSVALIDATIONSTATUS", "CASSVALIDATIONDESC"));
            Assert.Equal(new object[] { "N", "F", "Invalid or Missing Street Number" }, Values(table.Rows[2], "CASSISVALID", "CASSVALIDATIONSTATUS", "CASSVALIDATIONDESC"));
        }

        [Fact]
        public void ContactBatchFillsTheCassColumns()
        {
            DataTable table = Run(0, "contacts", "contacts.xml");

            // A successful contact batch leaves the status as an empty string and also fills LOT.
            Assert.Equal(new object[] { "500 W WASHINGTON BLVD", "STE 200", "0500A", "1", "" }, Values(table.Rows[0], "ADDR1", "ADDR2", "LOT", "CASSVER", "CASSVALIDATIONSTATUS"));
            Assert.Matches("^C[0-9]{3}$", (String)table.Rows[0]["CARRT"]);
            Assert.Equal(new object[] { "0", "F" }, Values(table.Rows[1], "CASSVER", "CASSVALIDATIONSTATUS"));
        }

        [Fact]
        public void SeasonalBatchFillsTheSeasonalColumns()
        {
            DataTable table = Run(0, "seasonals", "contacts.xml");

            Assert.Equal(new object[] { "77 OCEAN DR", "33139", "0077A", "1", "500 w. washington boulevard" }, Values(table.Rows[0], "SEASADDR1", "SEASZIP", "SEASLOT", "SEASCASSVER", "ADDR1"));
            Assert.Equal("Unable to validate.  CASS Footnote: NO NUMBER  DPV Footnote: M1", table.Rows[1]["SEASCASSVALIDATIONDESC"]);
        }

        [Fact]
        public void PresortReplacesTheRecordsWithTheSortedOnes()
        {
            DataTable table = Run(0, "presort", "presort.xml");

            Assert.Equal("Anchor", table.TableName);
            // Rows come back in sort-sequence order rather than file order, and only 304 has
            // Status F.
            Assert.Equal(new[] { "302:1:", "303:2:", "301:3:", "304:4:F" }, table.Rows.Cast<DataRow>().Select(r => r["AccountKey"] + ":" + r["SortSequence"] + ":" + r["Status"]));
            // Embedded quotes in a name must survive the round trip through the server.
            Assert.Equal("Pat \"PJ\" Doe, Jr", table.Rows[2]["SendToLine1"]);
        }
    }
}
