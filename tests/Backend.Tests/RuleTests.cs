/*
 * Runs the jobs with changed settings to reach branches that the default config never takes. These
 * include stricter return-code and DPVA lists, batch size, bad credentials or paths, and debug
 * mode. It also checks Result addition and the decrypted network password directly, without
 * starting the program.
 */
using Welririx.Core;
using System;
using System.Data;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on, most of them run with other settings.
    /// </summary>
    [Collection("Anchor server")]
    public class RuleTests
    {
        private static Tuple<int, DataSet, String> Start(String job, String sample, params String[] settings)
        {
            return AnchorHost.Start(new[] { job, sample }, settings);
        }

        [Theory]
        [InlineData("30", "Y", "Could not validate address.  Return Code: 31")]
        [InlineData("31", "N", "Could not validate address.  DPVA Value: Y")]
        public void ContactIsMarkedFailedUnlessReturnCodeAndDPVAAreValid(String returnCodes, String dpvaValues, String reason)
        {
            // Each case narrows one list so the first contact fails. With ValidReturnCodes set to
            // 30, the returned code 31 is rejected. With ValidDPVAValues set to N, the DPVA value
            // Y is rejected. In both cases ADDR1 stays as it was in the sample.
            DataRow row = Start("contact", "contacts.xml", "CASS/Anchor", "ValidReturnCodes", returnCodes, "CASS/Anchor", "ValidDPVAValues", dpvaValues).Item2.Tables[0].Rows[0];

            Assert.Equal(new object[] { "500 w. washington boulevard", "0", "F", reason }, JobTests.Values(row, "ADDR1", "CASSVER", "CASSVALIDATIONSTATUS", "CASSVALIDATIONDESC"));
        }

        [Fact]
        public void EveryBatchOfRecordBlockCountRecordsIsProcessed()
        {
            // With three records and a block size of 2, the records go out in two blocks of 2 and
            // 1. The last record must still get its result.
            DataTable table = Start("addresses", "addresses.xml", "CASS/Anchor", "RecordBlockCount", "2").Item2.Tables[0];

            Assert.Equal(new object[] { "Y", "N", "N" }, new[] { table.Rows[0]["CASSISVALID"], table.Rows[1]["CASSISVALID"], table.Rows[2]["CASSISVALID"] });
        }

        [Theory]
        [InlineData("WELRIRIX8/NetworkAccess", "User", "", "Error 11: System failed to connect to the Server with provided credentials")]
        [InlineData("CASS/Anchor", "AddressValidationBatchFilePath", "/anchor/missing.bat", "Error 10: Failed to execute batch process on server.  Exit code is 2. See log for output.")]
        [InlineData("CASS/Anchor", "InputFilePath", "/missing/cass-in.csv", "Error 14: UNHANDLED exception occurred in WriteRemoteInputFile(). Could not find a part of the path \"{0}/\\\\localhost/missing/cass-in.csv\".")]
        public void BatchFailsWhenTheServerCannotBeReachedOrItsJobFails(String element, String name, String value, String result)
        {
            Tuple<int, DataSet, String> run = Start("addresses", "addresses.xml", element, name, value);

            Assert.Equal(1, run.Item1);
            // The {0} in the expected text is replaced by the current directory, because the path
            // in that error message is built from it.
            Assert.Equal(String.Format(result, Environment.CurrentDirectory), run.Item3);
            // When the batch fails, no record gets a CASSISVALID value.
            Assert.Equal("", run.Item2.Tables[0].Rows[0]["CASSISVALID"]);
        }

        [Fact]
        public void PresortInDebugModeReturnsTheDebugCodeAndSortsNothing()
        {
            Tuple<int, DataSet, String> run = Start("presort", "presort.xml", "CASS/Anchor", "DebugMode", "true", "CASS/Anchor", "DebugModeResultCode", "7");

            // Debug mode exits with 0 and reports the configured code 7 as a warning.
            Assert.Equal(0, run.Item1);
            Assert.Equal("Warning 7: Debug Mode.  You may Enable/Disable debug mode in configuration settings.", run.Item3);
            // The Piece table keeps the file order, with 301 first, instead of the sorted order
            // that starts with 302.
            Assert.Equal("301", run.Item2.Tables["Piece"].Rows[0]["AccountKey"]);
        }

        [Fact]
        public void ResultsAddUpToTheMoreSevereSide()
        {
            Result error = new Result(10L, ResultSeverity.Error, "failed");
            // The sum ends as code 10, Error, "failed", because the error outranks the earlier
            // warning and is not replaced by NoDataFound after it. Success plus a warning still
            // counts as success.
            Result sum = Result.Success + new Result(4L, ResultSeverity.Warning, "warned") + error + Result.NoDataFound;

            Assert.Equal(new object[] { 10L, ResultSeverity.Error, "failed", false }, new object[] { sum.Code, sum.Severity, sum.Message, sum.IsSuccess });
            Assert.Equal(new object[] { 0L, ResultSeverity.Information, true }, new object[] { Result.Success.Code, Result.Success.Severity, Result.Success.IsSuccess });
            Assert.True((Result.Success + new Result(4L, ResultSeverity.Warning, "warned")).IsSuccess);
            Assert.True(Result.NoDataFound.IsSuccess);
        }

        [Fact]
        public void NetworkPasswordIsDecryptedFromTheSettings()
        {
            Assert.Equal("Anch0r-Pass", ServerApplication.SysConfig.NetworkAccessPassword);
        }
    }
}
