/*
 * Validates and standardizes U.S. mailing addresses in two ways: a single-address lookup through
 * the AnchorSoftwareAddressing proxy at a configured URL, and batch runs on a remote host. A batch
 * run writes a quoted CSV input file to the host's share, starts a batch file there through
 * PAExec.exe, and reads the output, undeliverable and error CSV files back. The batch methods cut
 * the first table of a DataSet into blocks of the configured record count, and for each block they
 * delete old remote files, write input, run the job, read results into a table cloned from the
 * common schema, and copy standardized values and status columns back into source rows found by
 * primary key. Every remote file step logs on as the configured network account and impersonates
 * it while it runs. Each constructor loads configuration into static fields, so all instances
 * share the latest values, and each step runs only while the combined Result is successful and its
 * severity differs from SeverityLevel.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.Cass;
using Welririx.Core.ConfigurationNew.Derived.Welririx8;
using Welririx.Property;
using Infor.Security.Cryptography;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.VisualBasic.FileIO;

namespace Welririx.Resources
{
    /// <summary>
    /// Used to validate provided mailing address data against the U.S. postal service database using the Anchor Software addressing server application.
    /// </summary>
    internal class AnchorUSComponent : Resources.AnchorComponent
    {
        /// <summary>
        /// Logon type and provider passed to the Win32 LogonUser call; under that API the value 2
        /// requests an interactive logon and 0 selects the default logon provider.
        /// </summary>
        private const int LOGON_TYPE_INTERACTIVE = 2;
        private const int LOGON_TYPE_PROVIDER_DEFAULT = 0;

        /// <summary>
        /// These fields are static, yet GetConfigurationSettings rewrites every one of them each
        /// time an instance is constructed, so all instances read the values loaded by the most
        /// recently created one.
        /// </summary>
        private static string _addressProURL = NullDefault.StringDefault;
        private static string _host = NullDefault.StringDefault;
        private static int _recordBlockCount = NullDefault.IntDefault;
        /// <summary>
        /// Address validation file paths on the remote host. Each is appended to a leading double
        /// backslash and _host, so a path must begin with a separator: host srv01 and path
        /// \share\in.csv give \\srv01\share\in.csv.
        /// </summary>
        private static string _addrValInputFilePath = NullDefault.StringDefault;
        private static string _addrValOutputFilePath = NullDefault.StringDefault;
        private static string _addrValOutputUndeliverableFilePath = NullDefault.StringDefault;
        private static string _addrValOutputErrorFilePath = NullDefault.StringDefault;
        private static string _addrValBatchFilePath = NullDefault.StringDefault;
        /// <summary>
        /// Presort counterparts of the address validation paths, used only by MailUSPresort and the
        /// presort readers it calls.
        /// </summary>
        private static string _presortInputFilePath = NullDefault.StringDefault;
        private static string _presortOutputFilePath = NullDefault.StringDefault;
        private static string _presortOutputNonQualifiedFilePath = NullDefault.StringDefault;
        private static string _presortOutputErrorFilePath = NullDefault.StringDefault;
        private static string _presortBatchFilePath = NullDefault.StringDefault;
        /// <summary>
        /// Account used by LogonUser before every remote file step and before launching the job;
        /// the password is held in decrypted form once GetConfigurationSettings has run.
        /// </summary>
        private static string _remoteUserName = NullDefault.StringDefault;
        private static string _remoteDomain = NullDefault.StringDefault;
        private static string _remotePassword = NullDefault.StringDefault;
        /// <summary>
        /// Comma-separated list of return codes that the single-address lookup accepts;
        /// ValidateWithAddressPro parses it on every call, and it falls back to 31 when configured
        /// blank.
        /// </summary>
        private static string _validReturnCodes = NullDefault.StringDefault;
        /// <summary>
        /// Accepted DPVA values held as one string. The check is a substring test, so with a
        /// configured value of YD a returned DPVA of Y, D or YD passes; a blank value turns the
        /// check off.
        /// </summary>
        private static string _validDPVAValues = NullDefault.StringDefault;
        /// <summary>
        /// Extra command-line text placed between the \\host target and the -u switch when the
        /// PAExec.exe command line is built.
        /// </summary>
        private static string _paexecArgs = NullDefault.StringDefault;

        /// <summary>
        /// Per-instance configuration elements. They start out null in every new instance, so the
        /// constructor always loads them from the configuration context.
        /// </summary>
        private AnchorConfigElement _anchorConfig;
        private NetworkAccessConfigElement _netAccessConfig;

        /// <summary>
        /// When true, MailUSPresort returns a Result built from _debugModeResultCode and touches no
        /// remote files; both values are overwritten from configuration at construction.
        /// </summary>
        private static bool _debugMode = false;
        private static int _debugModeResultCode = 5;

        /// <summary>
        /// Win32 logon that returns a token for the configured network account. Every remote step
        /// calls it, impersonates the token and releases the handle with CloseHandle afterwards.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(String userName, String domain, String passWord, int logonType, int logonProvider, ref IntPtr accessToken);

        /// <summary>
        /// Releases the token handle returned by LogonUser once impersonation has been undone.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// The codes that are used to report the status of the result of running this component.
        /// </summary>
        private struct AnchorUSResultCodes
        {
            /// <summary>
            /// The Anchor US component object was not instantiated or was passed in as NULL.
            /// </summary>
            public const long NULLComponent = 0L;
            /// <summary>
            /// A non-specific failure occurred during the validation of one or more addresses.
            /// </summary>
            public const long FAILEDOperation = 1L;
            /// <summary>
            /// A failed execution of the Anchor Software addressing server application because of a runtime error or setup.
            /// </summary>
            public const long FAILEDRunTimeValidation = 2L;
            /// <summary>
            /// An overall failure for the execution of the Anchor Software addressing server application during the validation process.
            /// </summary>
            public const long FAILEDBatchValidation = 3L;
            /// <summary>
            /// An overall failure for the execution of the Anchor Software addressing server application.
            /// </summary>
            public const long FAILEDBatchProcess = 4L;
            /// <summary>
            /// An error occurred while reading the record from an Anchor Software output file.
            /// </summary>
            public const long ErrorReadingAnchorOutputRecord = 5L;
            /// <summary>
            /// An error occurred while reading an Anchor Software output file.
            /// </summary>
            public const long ErrorReadingAnchorOutputFile = 6L;
            /// <summary>
            /// An error occurred while reading a record from an Anchor Software output exception file.
            /// </summary>
            public const long ErrorReadingAnchorExceptionRecord = 7L;
            /// <summary>
            /// An error occurred while reading an Anchor Software output exception file.
            /// </summary>
            public const long ErrorReadingAnchorExceptionFile = 8L;
            /// <summary>
            /// An error occurred while attempting to delete the specified remote file.
            /// </summary>
            public const long ErrorDeletingRemoteFile = 9L;
            /// <summary>
            /// A non-zero exit code was returned from the remote batch processing server.
            /// </summary>
            public const long ErrorRemoteProcessExitCode = 10L;
            /// <summary>
            /// An overall failure for the execution of the Anchor Software addressing server application because it was unable to logon to the batch process server.
            /// </summary>
            public const long FAILEDBatchProcessLogon = 11L;
            /// <summary>
            /// The file required to launch the remote process could not be found.
            /// </summary>
            public const long FailedToLaunchRemoteProcess = 12L;
            /// <summary>
            /// An unhandled error occurred while executing the remote process.
            /// </summary>
            public const long FAILEDExecutingRemoteProcess = 13L;
            /// <summary>
            /// An error occurred while writing the input file on the batch process server.
            /// </summary>
            public const long ErrorWritingRemoteInputFile = 14L;
            /// <summary>
            /// An error occurred loading the address validation results into the interim staging table based on the request type choice provided.
            /// </summary>
            /// <value>
            /// A value of 15 represents an undefined report ID was passed into the function to load the validation results into the interim validation staging table.
            /// </value>
            public const long UNDEFINEDReportID = 15L;
        }

        /// <summary>
        /// Initializes a new instance of the AnchorUSComponent class.
        /// </summary>
        public AnchorUSComponent()
        {
            // Get the settings from the configuration file
            GetConfigurationSettings();
            // Default threshold compared with the Severity of each combined Result; a step
            // continues only while that severity differs from this level. MailUSPresort lowers it
            // to Warning for the rest of the instance's life.
            SeverityLevel = ResultSeverity.Error;
        }

        /// <summary>
        /// Gets or sets the level of severity to report at when a problem occurs using the Anchor Software address validation application.
        /// </summary>
        public ResultSeverity SeverityLevel { get; set; }

        /// <summary>
        /// Gets the URL for the Anchor Server application.
        /// </summary>
        private string URL
        {
            // Returns the static URL loaded by GetConfigurationSettings; ValidateWithAddressPro
            // assigns it to a fresh proxy for each lookup.
            get
            {
                return _addressProURL;
            }
        }

        /// <summary>
        /// Initializes access to the configuration file based on the current security group of the user.
        /// Access is obtained only first time the instance is created.
        /// </summary>
        private void GetConfigurationSettings()
        {
            // Each null check loads its element once per instance, but the static fields below are
            // reassigned on every call whether or not an element was just loaded.
            if (_netAccessConfig == null)
            {
                // The as cast yields null if the WELRIRIX8 entry is missing or of another type,
                // and the member access that follows then throws out of the constructor.
                var welririx8Config = ServerApplication.ConfigContext.GetConfig("WELRIRIX8") as Welririx8Config;

                _netAccessConfig = welririx8Config.Config.NetworkAccess;
            }

            if (_anchorConfig == null)
            {
                // The same precondition applies to the CASS entry: without a CassConfig the
                // constructor throws a NullReferenceException and no instance is created.
                var cassConfig = ServerApplication.ConfigContext.GetConfig("CASS") as CassConfig;

                _anchorConfig = cassConfig.Config.Anchor;
            }

            _addressProURL = _anchorConfig.AddressProURL;
            _host = _anchorConfig.Host;
            _recordBlockCount = _anchorConfig.RecordBlockCount;
            _addrValInputFilePath = _anchorConfig.InputFilePath;
            _addrValOutputFilePath = _anchorConfig.OutputFilePath;
            _addrValOutputUndeliverableFilePath = _anchorConfig.OutputUndeliverableFilePath;
            _addrValOutputErrorFilePath = _anchorConfig.OutputErrorFilePath;
            _addrValBatchFilePath = _anchorConfig.AddressValidationBatchFilePath;
            _presortInputFilePath = _anchorConfig.PresortInputFilePath;
            _presortOutputFilePath = _anchorConfig.PresortOutputFilePath;
            _presortOutputNonQualifiedFilePath = _anchorConfig.PresortNonQualifiedOutputFilePath;
            _presortOutputErrorFilePath = _anchorConfig.PresortInvalidOutputFilePath;
            _presortBatchFilePath = _anchorConfig.PresortBatchFilePath;
            // SupportsMoveUpdates is a base-class member; it is set here from the same
            // configuration element as the file paths.
            SupportsMoveUpdates = _anchorConfig.SupportsMoveUpdates;
            _remoteUserName = _netAccessConfig.User;
            _remoteDomain = _netAccessConfig.Domain;

            // ValidReturnCodes and ValidDPVAValues drive the acceptance checks in
            // ValidateWithAddressPro, and PAExecArgs is inserted into the remote command line by
            // RunRemoteAnchorJob.
            _validReturnCodes = _anchorConfig.ValidReturnCodes;
            _validDPVAValues = _anchorConfig.ValidDPVAValues;
            _paexecArgs = _anchorConfig.PAExecArgs;

            _debugMode = _anchorConfig.DebugMode;
            _debugModeResultCode = _anchorConfig.DebugModeResultCode;

            // A blank list falls back to the single code 31, so ValidateWithAddressPro always has
            // at least one code to parse and compare.
            if (String.IsNullOrWhiteSpace(_validReturnCodes))
            {
                //by default only return code 31 is used.
                _validReturnCodes = "31";
            }

            // The stored password is decrypted with EncryptionManager; a blank value leaves
            // _remotePassword empty, and LogonUser receives it as it is.
            string encryptedPassword = _netAccessConfig.Password;

            if (!String.IsNullOrWhiteSpace(encryptedPassword))
            {
                EncryptionManager<IEncryptionAlgorithm> encryptionManager = new EncryptionManager<IEncryptionAlgorithm>();
                _remotePassword = encryptionManager.Decrypt(encryptedPassword);
            }
            else
            {
                _remotePassword = String.Empty;
            }
        }

        /// <summary>
        /// Creates the common data table used for remote server Anchor validations.
        /// </summary>
        /// <param name="dataTable">The DataTable that will be modified.</param>
        private static void CreateCommonDataTable(ref DataTable dataTable)
        {
            // The ref parameter is replaced by a new table, so any table passed in is discarded.
            // Input tables are built with this schema and output tables are Clone copies of it, so
            // every column name that the writers, readers and update methods use must exist here.
            dataTable = new DataTable("Anchor");
            dataTable.Columns.Add("RunKey", typeof(int));
            dataTable.Columns.Add("EntityKey", typeof(int));
            dataTable.Columns.Add("AccountKey", typeof(int));
            dataTable.Columns.Add("ContactKey", typeof(int));
            dataTable.Columns.Add("SendToLine1", typeof(string));
            dataTable.Columns.Add("SendToLine2", typeof(string));
            dataTable.Columns.Add("AddressLine1", typeof(string));
            dataTable.Columns.Add("AddressLine2", typeof(string));
            dataTable.Columns.Add("City", typeof(string));
            dataTable.Columns.Add("State", typeof(string));
            dataTable.Columns.Add("PostalCode", typeof(string));
            dataTable.Columns.Add("EMail", typeof(string));
            dataTable.Columns.Add("DeliveryOption", typeof(string));
            dataTable.Columns.Add("SendOverride", typeof(string));
            dataTable.Columns.Add("SendCopiesQuantity", typeof(string));
            dataTable.Columns.Add("Status", typeof(string));
            // The column name contains a dot and is addressed by the literal Status.Code
            // everywhere. For rejected rows it holds the failure description that the update
            // methods copy into the validation description columns.
            dataTable.Columns.Add("Status.Code", typeof(string));
            // SortSequence is filled only by the presort readers; the address validation readers
            // fill the Street* through ELotNumber columns instead.
            dataTable.Columns.Add("SortSequence", typeof(int));
            dataTable.Columns.Add("StreetHouseNumber", typeof(string));
            dataTable.Columns.Add("StreetName", typeof(string));
            dataTable.Columns.Add("StreetPreDirection", typeof(string));
            dataTable.Columns.Add("StreetPostDirection", typeof(string));
            dataTable.Columns.Add("StreetSecondaryNumber", typeof(string));
            dataTable.Columns.Add("StreetSecondaryUnit", typeof(string));
            dataTable.Columns.Add("StreetSuffix", typeof(string));
            dataTable.Columns.Add("CarrierRoute", typeof(string));
            dataTable.Columns.Add("CASSFootnote", typeof(string));
            dataTable.Columns.Add("DPVFootnote", typeof(string));
            dataTable.Columns.Add("Barcode", typeof(string));
            dataTable.Columns.Add("ELotNumber", typeof(string));
        }

        /// <summary>
        /// Performs an AddressPro address validation against the provided address values.
        /// </summary>
        /// <param name="inAddress">The StandardInputAddress object containing the values for which to perform a mailing validation.</param>
        /// <param name="outAddress">Returns the StandardOutputAddress object containing the address specific results and changes for validation</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ValidateWithAddressPro(StandardInputAddress inAddress, ref StandardOutputAddress outAddress)
        {
            // Validates one address synchronously through the web proxy rather than the remote
            // batch job. ValidateUSAddress, ValidateUSComponent and both contact methods go
            // through here and decide from its Result whether to overwrite their fields.
            const String LOG_SOURCE = "AnchorUSComponent:ValidateWithAddressPro()";

            Result result = Result.Success;

            // standardAddressLookupResults is the call's return value and LookupResult is an out
            // status; both must be 0 before the returned address is checked any further.
            int standardAddressLookupResults = 0, LookupResult = 0;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0,
                "Started ValidateWithAddressPro");

            AnchorSoftwareAddressing anchorSoftwareAddressing = new AnchorSoftwareAddressing();
            anchorSoftwareAddressing.Url = URL;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0,
                "Calling StandardAddressLookup");

            // The proxy fills outAddress through an out parameter, so the instance the caller
            // passed by ref is replaced by the one the lookup returns.
            standardAddressLookupResults = anchorSoftwareAddressing.StandardAddressLookup(inAddress, out LookupResult, out outAddress);

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0,
                "Returning from StandardAddressLookup");

            // There are three outcomes. A non-zero return value or a non-zero LookupResult gives
            // FAILEDRunTimeValidation; when both are zero the return code and DPVA checks run, and
            // a failure there sets Error and replaces result with GetAddressException().
            if (standardAddressLookupResults == 0)  // All other responses indicate an exception occurred
            {
                if (LookupResult == 0)
                {
                    int returnCode = outAddress.ReturnCode;

                    // The list is parsed on each call. int.Parse accepts surrounding spaces, so
                    // "31, 32" yields 31 and 32, but an empty item such as a trailing comma throws
                    // FormatException, which leaves this method and reaches the caller's catch
                    // block.
                    string[] validReturnCodesStr = _validReturnCodes.Split(',');
                    int[] validReturnCodes = validReturnCodesStr.Select(x => int.Parse(x)).ToArray();

                    // With the default list of 31, a returned code of 31 goes on to the DPVA
                    // check, while a returned code of 22 sets Error to a message ending in Return
                    // Code: 22.
                    if (validReturnCodes.Any(x => x == returnCode))
                    {
                        // Check DPVA Value
                        if (!String.IsNullOrWhiteSpace(_validDPVAValues) && _validDPVAValues.Contains(outAddress.DPVA) == false)
                        {
                            // Reached only for an accepted return code when a DPVA list is
                            // configured and the returned DPVA text is not found inside it; the
                            // message carries the rejected DPVA value.
                            Error = "Could not validate address.  DPVA Value: " + outAddress.DPVA;
                            result = GetAddressException();
                        }
                    }
                    else
                    {
                        Error = "Could not validate address.  Return Code: " + outAddress.ReturnCode.ToString();
                        result = GetAddressException();
                    }
                }
                else
                {
                    // The failure is combined with the initial Success, and the message carries
                    // the numeric LookupResult for diagnosis.
                    result += new Result(AnchorUSResultCodes.FAILEDRunTimeValidation, SeverityLevel,
                        "Lookup result error returned from StandardAddressLookup - " + LookupResult.ToString());
                }
            }
            else
            {
                result += new Result(AnchorUSResultCodes.FAILEDRunTimeValidation, SeverityLevel,
                    "Error returned from StandardAddressLookup - " + standardAddressLookupResults.ToString());
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0,
                "Finished ValidateWithAddressPro");

            return result;
        }

        /// <summary>
        /// Performs a United States address validation against the provided data using PreSort.
        /// </summary>
        /// <param name="presortData">The DataSet of processed addresses to presort.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result MailUSPresort(ref DataSet presortData)
        {
            // Presort path. It sends the whole first table of presortData through the remote job
            // in a single run and, when result rows come back, replaces that table with them.
            const String LOG_SOURCE = "AnchorUSComponent:MailUSPresort()";

            Result result = Result.Success;

            // This assignment stays on the instance, so every later call on the same object,
            // validation included, gates at Warning instead of Error.
            SeverityLevel = ResultSeverity.Warning;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Remote Presort Process");

            // In debug mode no remote work is done and presortData is left unchanged; only the
            // configured result code is returned.
            if (_debugMode)
            {
                result += new Result(_debugModeResultCode, SeverityLevel, "Debug Mode.  You may Enable/Disable debug mode in configuration settings.");
            }
            else
            {
                try
                {
                    // Throws if presortData has no tables; the catch below turns that into
                    // FAILEDBatchProcess.
                    int dataRowCount = presortData.Tables[0].Rows.Count;
                    // The response table starts empty with the common schema, and the presort
                    // readers append the rows of all three result files to it.
                    DataTable presortResponseData = null; CreateCommonDataTable(ref presortResponseData);

                    ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, String.Format("Presorting {0} record(s)", dataRowCount));

                    // Old files are removed first so that a run that writes nothing cannot leave
                    // results from an earlier run to be read back as this one's.
                    result += DeleteRemoteFiles(_presortInputFilePath, _presortOutputFilePath, _presortOutputNonQualifiedFilePath, _presortOutputErrorFilePath);

                    // Each later step runs only while the combined result is still successful and
                    // its severity has not reached SeverityLevel (Warning here), so the first
                    // failure skips every remaining step.
                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        // The whole first table goes into one file: it starts at 0 and takes a
                        // count equal to the row count, with no record block splitting.
                        result += WriteRemoteInputFile(_presortInputFilePath, presortData.Tables[0], 0, dataRowCount);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += RunRemoteAnchorJob(_presortBatchFilePath);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        // Reads the primary output file, then the non-qualified file with the same
                        // reader, then the error file, whose rows are marked with Status F.
                        result += ReadAllRemotePresortOutputFiles(ref presortResponseData, _presortOutputFilePath, _presortOutputNonQualifiedFilePath, _presortOutputErrorFilePath);
                    }

                    // The source table is swapped out only when at least one row came back, so a
                    // run that produced nothing leaves the caller's table in place. After a swap
                    // the caller sees the common response schema, not the original columns.
                    if (presortResponseData.Rows.Count > 0)
                    {
                        presortData.Tables.RemoveAt(0);
                        presortData.Tables.Add(presortResponseData);
                    }
                }
                catch (Exception error)
                {
                    // Also catches failures of the table swap. Rows already read are then lost,
                    // because presortResponseData is only added after the old table is removed.
                    result += new Result(AnchorUSResultCodes.FAILEDBatchProcess, SeverityLevel,
                        "UNHANDLED exception occurred in MailUSPresort(). " + error.Message, error);
                }
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Remote Presort Process");

            return result;
        }

        /// <summary>
        /// Performs a United States address validation against the provided address values.
        /// </summary>
        /// <param name="addr">The IUSAddress object containing the values for which to perform a mailing validation.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSAddress(IUSAddress addr)
        {
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSAddress()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Service Address Process");

            #region Instantiate input / output address containers
            // Both of these assignments happen before the try block, so an exception here, such as
            // from a null addr, reaches the caller instead of becoming a Result.
            addr.AutoLoad = false;
            addr.AddressKey = 1; // dummy value so as to not fetch inadvertently

            try
            {
                // Only street number, name and suffix code are joined. Number 12, name Main and
                // suffix St give "12 Main St". Trim removes spaces left at the ends by empty
                // parts, but an empty middle part still leaves a double space, as in "12  St".
                String anchorInputAddressLine1 = (addr.StreetNumber + " " + addr.StreetName + " " + addr.Suffix.Code).Trim();
                StandardInputAddress inAddress = new StandardInputAddress();
                inAddress.AddressLine1 = anchorInputAddressLine1; // Signifies input address line must contain entire address. Change to include a separate, specific input address line with values like PO BOX or Highway
                inAddress.AddressLine2 = String.Empty;
                inAddress.City = addr.City;
                inAddress.State = addr.State;
                inAddress.ZIPCode = addr.ZIP;

                StandardOutputAddress outAddress = new StandardOutputAddress();

                // ValidateWithAddressPro sets Error when it rejects the address, and it returns
                // the Result that decides whether the address is overwritten below.
                result += ValidateWithAddressPro(inAddress, ref outAddress);

                // Unlike the contact and component methods, this gate checks only IsSuccess and
                // not the severity threshold.
                if (result.IsSuccess)
                {
                    // The standardized parts replace the inputs. PreDirection is written back even
                    // though it was never sent, and the lookup's AddressLine2 is not used.
                    addr.StreetNumber = outAddress.StdPriNum;
                    addr.StreetName = outAddress.StdStreetName;
                    addr.Suffix.Code = outAddress.StdSuffix;
                    addr.City = outAddress.City;
                    addr.State = outAddress.State;
                    addr.ZIP = outAddress.ZIPCode;
                    addr.PreDirection.Code = outAddress.StdPreDir;
                    Error = "";
                }
            }
            catch (Exception error)
            {
                // Any exception, including one from a null Suffix or from the proxy, is replaced
                // by GetGeneralException's result; fields already assigned to addr keep their new
                // values.
                result = GetGeneralException(error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Service Address Process");

            #endregion

            return result;
        }

        /// <summary>
        /// Performs a United States address validation for each address in the provided list of addresses.
        /// </summary>
        /// <param name="lookupData">The list of addresses to validate.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSAddressCollection(DataSet lookupData)
        {
            // Batch path for address records keyed by ADDRKEY. Each block is copied into the
            // common table, written remotely, processed, read back and applied to the source rows.
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSAddressCollection()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Service Addresses Process");

            // AddressesValidated is reset here and incremented by UpdateAddresses for each
            // accepted row, so after the call it counts valid rows across all batches.
            AddressesValidated = 0;

            try
            {
                // indexEnd serves only the log message and the batch size used when no block count
                // is set; the loop condition reads the row count again on every pass.
                int indexStart = 0, indexEnd = lookupData.Tables[0].Rows.Count;
                // A record block count of 0 means a single batch holding every row. With 250 rows
                // and a block count of 100 the batches are 0–100, 100–200 and 200–300, and
                // PopulateAddressInputDataTable clips the last one to 50 rows.
                int batchSize = _recordBlockCount == 0 ? indexEnd : _recordBlockCount;

                // One input table is reused for every batch; PopulateAddressInputDataTable clears
                // it before filling the next block.
                DataTable addressData = null; CreateCommonDataTable(ref addressData);

                while (indexStart < lookupData.Tables[0].Rows.Count)
                {
                    ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, String.Format("Validating batch {0} to {1} out of {2}", indexStart, indexStart + batchSize, indexEnd));

                    PopulateAddressInputDataTable(indexStart, indexStart + batchSize, lookupData, ref addressData);

                    // Deletion runs on every pass whatever the result so far; only the steps that
                    // follow are gated by it.
                    result += this.DeleteRemoteFiles(_addrValInputFilePath, _addrValOutputFilePath, _addrValOutputUndeliverableFilePath, _addrValOutputErrorFilePath);

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        // Start 0 is correct because the input table holds only the current block.
                        // batchSize caps the count, and the writer also stops at the table's row
                        // count when the final block is shorter.
                        result += this.WriteRemoteInputFile(_addrValInputFilePath, addressData, 0, batchSize);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += this.RunRemoteAnchorJob(_addrValBatchFilePath);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        // Clone copies the schema but no rows, so each batch's response table
                        // starts empty and holds only that batch's results.
                        DataTable addrOutputTable = addressData.Clone();

                        // Reads the output, undeliverable and error files in that order; the last
                        // two go through the exception reader, which marks their rows with Status
                        // F and a footnote description.
                        result += this.ReadAllRemoteOutputFiles(ref addrOutputTable, _addrValOutputFilePath, _addrValOutputUndeliverableFilePath, _addrValOutputErrorFilePath);

                        if (result.IsSuccess && (result.Severity != SeverityLevel))
                        {
                            // Writes results into the lookupData rows matched by AccountKey; this
                            // step returns no Result, so nothing from it is combined here.
                            this.UpdateAddresses(addrOutputTable, ref lookupData);
                        }
                    }

                    // Advances by the configured block size rather than by the rows actually
                    // written, which keeps the batches contiguous and stops the loop after a
                    // clipped final block.
                    indexStart += batchSize;
                }
            }
            catch (Exception error)
            {
                // The combined result so far is dropped and replaced by the general exception
                // result.
                result = GetGeneralException(error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Service Addresses Process");

            return result;
        }

        /// <summary>
        /// Populates the input data table with the data in the specified range of data from the provided dataset.
        /// </summary>
        /// <param name="indexStart">The starting point in the specified dataset from which to place the first address into a row in the input data table.</param>
        /// <param name="indexEnd">The ending point in the specified dataset which identifies the end of the records to be placed into the input data table.</param>
        /// <param name="lookupData">The data set containing the list of addresses to validate.</param>
        /// <param name="dataTable">A reference to the data table structure into which the specified address information will be place for further processing.</param>
        /// <returns>The final number of rows in the data table.</returns>
        private static int PopulateAddressInputDataTable(int indexStart, int indexEnd, DataSet lookupData, ref DataTable dataTable)
        {
            // Copies one block of address rows from the source table into the common schema,
            // building AddressLine1 from the separate street parts.
            const String LOG_SOURCE = "AnchorUSComponent:PopulateAddressInputDataTable()";

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Starting PopulateAddressInputDataTable");

            // Clear keeps the schema and removes the previous block's rows.
            dataTable.Clear();

            // RunKey is the current day, hour, minute, second and tenth of a second as nine
            // digits: day 07 at 14:05:09.3 gives 071405093, that is 71405093. The largest possible
            // value, 312359599, fits in an int, and every row in the block shares it.
            int runKey = Convert.ToInt32(DateTime.Now.ToString("ddHHmmssf"));

            // Clips the requested end so the final block can be shorter. With 250 rows, a start of
            // 200 and an end of 300, rows 200 to 249 are copied.
            if (indexEnd > lookupData.Tables[0].Rows.Count)
            {
                indexEnd = lookupData.Tables[0].Rows.Count;
            }

            DataRow sourceRow = null;
            // If the PREDIR or POSTDIR column is absent, the variable keeps its initial value for
            // every row; if the column exists it is reassigned from each row, so values never
            // carry over between rows.
            string predir = NullDefault.StringDefault, postdir = NullDefault.StringDefault;

            for (int i = indexStart; i < indexEnd; i++)
            {
                sourceRow = lookupData.Tables[0].Rows[i];
                DataRow destRow = dataTable.NewRow();

                if (lookupData.Tables[0].Columns.Contains("PREDIR"))
                {
                    predir = CASSHelper.GetStringValue(sourceRow["PREDIR"]).Trim();
                }

                if ((lookupData.Tables[0].Columns.Contains("POSTDIR")))
                {
                    postdir = CASSHelper.GetStringValue(sourceRow["POSTDIR"]).Trim();
                }

                // Four cases decide where the directions go: a predirection between number and
                // street name, a postdirection after the suffix. STNO 12, PREDIR N, STNAME Main,
                // SUFFIX St and POSTDIR SW give "12 N Main St SW".
                if (!string.IsNullOrEmpty(predir) && !string.IsNullOrEmpty(postdir))
                {
                    destRow["AddressLine1"] = CASSHelper.GetStringValue(sourceRow["STNO"]).Trim() + " " + predir + " " + CASSHelper.GetStringValue(sourceRow["STNAME"]).Trim() + " " + CASSHelper.GetStringValue(sourceRow["SUFFIX"]).Trim() + " " + postdir;
                }
                else if (!string.IsNullOrEmpty(predir))
                {
                    destRow["AddressLine1"] = CASSHelper.GetStringValue(sourceRow["STNO"]).Trim() + " " + predir + " " + CASSHelper.GetStringValue(sourceRow["STNAME"]).Trim() + " " + CASSHelper.GetStringValue(sourceRow["SUFFIX"]).Trim();
                }
                else if (!string.IsNullOrEmpty(postdir))
                {
                    destRow["AddressLine1"] = CASSHelper.GetStringValue(sourceRow["STNO"]).Trim() + " " + CASSHelper.GetStringValue(sourceRow["STNAME"]).Trim() + " " + CASSHelper.GetStringValue(sourceRow["SUFFIX"]).Trim() + " " + postdir;
                }
                else
                {
                    destRow["AddressLine1"] = CASSHelper.GetStringValue(sourceRow["STNO"]).Trim() + " " + CASSHelper.GetStringValue(sourceRow["STNAME"]).Trim() + " " + CASSHelper.GetStringValue(sourceRow["SUFFIX"]).Trim();
                }

                // The secondary unit text goes to AddressLine2 untrimmed; city, state and ZIP are
                // copied as CASSHelper.GetStringValue returns them.
                destRow["AddressLine2"] = CASSHelper.GetStringValue(sourceRow["STSUB"]);
                destRow["City"] = CASSHelper.GetStringValue(sourceRow["CITY"]);
                destRow["State"] = CASSHelper.GetStringValue(sourceRow["STATE"]);
                destRow["PostalCode"] = CASSHelper.GetStringValue(sourceRow["ZIP"]);
                destRow["RunKey"] = runKey;
                // ADDRKEY travels as AccountKey through the input and output files so that
                // UpdateAddresses can find the source row again.
                destRow["AccountKey"] = CASSHelper.GetIntValue(sourceRow["ADDRKEY"]);

                dataTable.Rows.Add(destRow);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished PopulateAddressInputDataTable");

            // Returns the number of rows copied after clipping; a final block from 200 to 250
            // gives 50.
            return indexEnd - indexStart;
        }

        /// <summary>
        /// Updates the corresponding rows of the lookup data using the address data passed in from the response server application.
        /// </summary>
        /// <param name="responseData">The data table containing the list of addresses that have been validated.</param>
        /// <param name="lookupData">The data table containing the data from which to update the physical addresses.</param>
        private void UpdateAddresses(DataTable responseData, ref DataSet lookupData)
        {
            // Applies response rows to the source address rows, marking each one as valid (Y) or
            // invalid (N) and setting a status, a description and the validation time.
            const String LOG_SOURCE = "AnchorUSComponent:UpdateAddresses()";

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started UpdateAddresses");

            DataRow lookupRow = null;

            for (int i = 0; i < responseData.Rows.Count; i++)
            {
                // Rows.Find searches by the first table's primary key, so that key must hold the
                // ADDRKEY values; DataRowCollection.Find throws MissingPrimaryKeyException if the
                // table has no primary key. Response rows with no match are skipped.
                lookupRow = lookupData.Tables[0].Rows.Find(responseData.Rows[i]["AccountKey"]);

                if (lookupRow != null)
                {
                    // Rows from the exception readers carry Status F, so they take this branch and
                    // are marked invalid with their footnote text as the description.
                    if (responseData.Columns.Contains("Status") && (responseData.Rows[i]["Status"].ToString() != NullDefault.StringDefault))
                    {
                        lookupRow["CASSISVALID"] = "N";
                        lookupRow["CASSVALIDATIONSTATUS"] = responseData.Rows[i]["Status"].ToString();
                        lookupRow["CASSVALIDATIONDESC"] = responseData.Rows[i]["Status.Code"].ToString();
                        lookupRow["CASSVALIDATIONDT"] = DateTime.Now;
                    }
                    else
                    {
                        // Each row has its own try block, so an incomplete row is marked failed
                        // while the loop goes on. A blank house number or street name counts as a
                        // failed validation, and the thrown message becomes CASSVALIDATIONDESC in
                        // the catch below.
                        try
                        {
                            // Add in Standards
                            if (responseData.Columns.Contains("StreetHouseNumber") && !String.IsNullOrWhiteSpace(responseData.Rows[i]["StreetHouseNumber"].ToString()))
                            {
                                lookupRow["STNO"] = responseData.Rows[i]["StreetHouseNumber"].ToString();
                            }
                            else
                            {
                                throw new Exception("Invalid or Missing Street Number");
                            }

                            // Optional parts are copied whenever the column exists, even when
                            // empty, so an empty result can clear a direction or suffix that the
                            // source row had.
                            if (responseData.Columns.Contains("StreetPreDirection"))
                            {
                                lookupRow["PREDIR"] = responseData.Rows[i]["StreetPreDirection"].ToString();
                            }

                            if (responseData.Columns.Contains("StreetName") && !String.IsNullOrWhiteSpace(responseData.Rows[i]["StreetName"].ToString()))
                            {
                                lookupRow["STNAME"] = responseData.Rows[i]["StreetName"].ToString();
                            }
                            else
                            {
                                throw new Exception("Invalid or Missing Street Name");
                            }

                            if (responseData.Columns.Contains("StreetSuffix"))
                            {
                                lookupRow["SUFFIX"] = responseData.Rows[i]["StreetSuffix"].ToString();
                            }

                            if (responseData.Columns.Contains("StreetPostDirection"))
                            {
                                lookupRow["POSTDIR"] = responseData.Rows[i]["StreetPostDirection"].ToString();
                            }

                            if (responseData.Columns.Contains("StreetSecondaryNumber"))
                            {
                                // StreetSecondaryNumber replaces STSUB; StreetSecondaryUnit is not
                                // written back.
                                lookupRow["STSUB"] = responseData.Rows[i]["StreetSecondaryNumber"].ToString();
                            }

                            lookupRow["CITY"] = responseData.Rows[i]["City"].ToString();
                            lookupRow["STATE"] = responseData.Rows[i]["State"].ToString();
                            lookupRow["ZIP"] = responseData.Rows[i]["PostalCode"].ToString();
                            lookupRow["CASSVALIDATIONDT"] = DateTime.Now;
                            lookupRow["CASSISVALID"] = "Y";
                            lookupRow["CASSVALIDATIONSTATUS"] = NullDefault.StringDefault;
                            lookupRow["CASSVALIDATIONDESC"] = NullDefault.StringDefault;

                            // Counted only after every assignment above has succeeded, so
                            // AddressesValidated matches the rows marked Y.
                            AddressesValidated++;
                        }
                        catch (Exception error)
                        {
                            // Fields assigned before the failure, such as STNO when the street
                            // name is missing, keep their new values while the row is marked N
                            // with status F.
                            lookupRow["CASSISVALID"] = "N";
                            lookupRow["CASSVALIDATIONSTATUS"] = "F";
                            lookupRow["CASSVALIDATIONDESC"] = error.Message;
                            lookupRow["CASSVALIDATIONDT"] = DateTime.Now;
                        }
                    }
                }
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished UpdateAddresses");
        }

        /// <summary>
        /// Performs an address validation and updates the component object with the validated address information.
        /// </summary>
        /// <param name="component">The IComponent object to have the related address attributes validated against the postal service database.</param>
        /// <param name="validateCarrierRoute">Flag to update the CarrierRouteID and Delivery Point Code of the component object.</param>
        /// <param name="args">The fields to use when interacting with the physical address properties of the provided type.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSComponent(IComponent component, bool validateCarrierRoute, params String[] args)
        {
            // Validates any component whose address properties are named in args, reading them
            // through GetProperty and writing the standardized values back through SetProperty.
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSComponent()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Contact Address Process based on provided component object");

            try
            {
                // Add in Standards
                StandardInputAddress inAddress = new StandardInputAddress();
                inAddress.AddressLine1 = (string)component.GetProperty(args[0]);
                inAddress.AddressLine2 = (string)component.GetProperty(args[1]);
                inAddress.City = (string)component.GetProperty(args[2]);
                inAddress.State = (string)component.GetProperty(args[3]);
                inAddress.ZIPCode = (string)component.GetProperty(args[4]);

                StandardOutputAddress outAddress = new StandardOutputAddress();
                result += ValidateWithAddressPro(inAddress, ref outAddress);

                // Properties are overwritten only when the lookup passed and the combined severity
                // still differs from SeverityLevel.
                if (result.IsSuccess && (result.Severity != SeverityLevel))
                {
                    component.SetProperty(args[0], outAddress.AddressLine1);
                    component.SetProperty(args[1], outAddress.AddressLine2);
                    component.SetProperty(args[2], outAddress.City);
                    component.SetProperty(args[3], outAddress.State);
                    component.SetProperty(args[4], outAddress.ZIPCode);

                    // The extra properties are written only when a carrier route came back. In
                    // that case args needs at least nine entries, or indexing throws and the catch
                    // returns FAILEDRunTimeValidation after the five address properties have
                    // already been set.
                    if (!String.IsNullOrWhiteSpace(outAddress.CarrierRouteID))
                    {
                        // A blank name skips that property, so callers can pass empty strings for
                        // values they do not store.
                        if (!String.IsNullOrWhiteSpace(args[5]))
                        {
                            component.SetProperty(args[5], outAddress.CarrierRouteID);
                        }

                        if (!String.IsNullOrWhiteSpace(args[7]))
                        {
                            component.SetProperty(args[7], outAddress.DeliveryPoint);
                        }

                        if (!String.IsNullOrWhiteSpace(args[8]))
                        {
                            component.SetProperty(args[8], 1);
                        }
                    }

                    Error = "";
                }
            }
            catch (Exception error)
            {
                // The exception is combined into result instead of replacing it, so a failure
                // already recorded by ValidateWithAddressPro remains in the returned Result.
                result += new Result(AnchorUSResultCodes.FAILEDRunTimeValidation, SeverityLevel,
                    "UNHANDLED exception occurred in ValidateUSComponent(). " + error.Message, error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Contact Address Process based on provided component object");

            return result;
        }

        /// <summary>
        /// Performs a United States address validation against the contact related property values.
        /// </summary>
        /// <param name="contact">The IContact object containing the values for which to perform a mailing validation.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSContact(IContact contact)
        {
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSContact()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Contact Address Process");

            try
            {
                // The regular contact address is sent as it is stored, with both address lines
                // passed separately.
                StandardInputAddress inAddress = new StandardInputAddress();
                inAddress.AddressLine1 = contact.AddressLine1;
                inAddress.AddressLine2 = contact.AddressLine2;
                inAddress.City = contact.City;
                inAddress.State = contact.State;
                inAddress.ZIPCode = contact.PostalCode;

                StandardOutputAddress outAddress = new StandardOutputAddress();
                result += ValidateWithAddressPro(inAddress, ref outAddress);

                // On success the contact gets the standardized address, carrier route, delivery
                // point, the current time as validation date and CASSVersion 1; otherwise it gets
                // CASSVersion 0 and status F.
                if (result.IsSuccess && (result.Severity != SeverityLevel))
                {
                    contact.AddressLine1 = outAddress.AddressLine1;
                    contact.AddressLine2 = outAddress.AddressLine2;
                    contact.City = outAddress.City;
                    contact.State = outAddress.State;
                    contact.PostalCode = outAddress.ZIPCode;
                    contact.CarrierRoute = outAddress.CarrierRouteID;
                    contact.DeliveryPoint = outAddress.DeliveryPoint;
                    contact.CassValidationDate = DateTime.Now;
                    contact.CASSVersion = 1;
                    Error = "";
                }
                else
                {
                    contact.CASSVersion = 0;
                    contact.CassValidationStatus = "F";
                    // The description is cut to its first 50 characters, so a 70-character Error
                    // keeps characters 0 to 49. The Result returned is still the one that came
                    // from ValidateWithAddressPro.
                    if (Error.Length > 50)
                    {
                        contact.CassValidationDescription = Error.Substring(0, 50);
                    }
                    else
                    {
                        contact.CassValidationDescription = Error;
                    }
                }
            }
            catch (Exception error)
            {
                result += new Result(AnchorUSResultCodes.FAILEDRunTimeValidation, SeverityLevel,
                    "UNHANDLED exception occurred in ValidateUSContact(). " + error.Message, error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Contact Address Process");

            return result;
        }

        /// <summary>
        /// Performs a United States seasonal address validation against the contact related property values.
        /// </summary>
        /// <param name="contact">The IContact object containing the values for which to perform a mailing validation.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSContactSeasonal(IContact contact)
        {
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSContactSeasonal()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Seasonal Contact Address Process");

            try
            {
                // Same flow as ValidateUSContact, but reads and writes the seasonal address fields
                // of the contact.
                StandardInputAddress inAddress = new StandardInputAddress();
                inAddress.AddressLine1 = contact.SeasonalAddressLine1;
                inAddress.AddressLine2 = contact.SeasonalAddressLine2;
                inAddress.City = contact.SeasonalCity;
                inAddress.State = contact.SeasonalState;
                inAddress.ZIPCode = contact.SeasonalPostalCode;

                StandardOutputAddress outAddress = new StandardOutputAddress();
                result += ValidateWithAddressPro(inAddress, ref outAddress);

                if (result.IsSuccess && (result.Severity != SeverityLevel))
                {
                    contact.SeasonalAddressLine1 = outAddress.AddressLine1;
                    contact.SeasonalAddressLine2 = outAddress.AddressLine2;
                    contact.SeasonalCity = outAddress.City;
                    contact.SeasonalState = outAddress.State;
                    contact.SeasonalPostalCode = outAddress.ZIPCode;
                    contact.SeasonalCarrierRoute = outAddress.CarrierRouteID;
                    contact.SeasonalDeliveryPoint = outAddress.DeliveryPoint;
                    contact.SeasCassValidationDate = DateTime.Now;
                    contact.SeasonalCASSVersion = 1;
                    Error = "";
                }
                else
                {
                    // A failure sets the seasonal status and description, and the description is
                    // cut to 50 characters as in the regular version.
                    contact.SeasCassValidationStatus = "F";
                    if (Error.Length > 50)
                    {
                        contact.SeasCassValidationDescription = Error.Substring(0, 50);
                    }
                    else
                    {
                        contact.SeasCassValidationDescription = Error;
                    }

                    // Unlike ValidateUSContact, the returned result is replaced by
                    // GetAddressException() whenever the validation failed or did not pass the
                    // severity gate.
                    result = GetAddressException();
                }
            }
            catch (Exception error)
            {
                result += new Result(AnchorUSResultCodes.FAILEDRunTimeValidation, SeverityLevel,
                    "UNHANDLED exception occurred in ValidateUSSeasonalContact(). " + error.Message, error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Seasonal Contact Address Process");

            return result;
        }

        /// <summary>
        /// Performs a United States address validation against the provided contact address data based on type.
        /// </summary>
        /// <param name="lookupData">The collection of contact types containing the list of address records to be validated.</param>
        /// <param name="type">The type of address to use when matching the addresses in the DataSet.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSContactCollection(DataSet lookupData, String type)
        {
            // The switch on the string is case-sensitive: only the exact text Seasonal selects
            // seasonal addresses, while Contact, any other text and null all run the regular
            // contact validation.
            switch (type)
            {
                case ("Contact"):
                    return ValidateUSContactCollection(lookupData);
                case ("Seasonal"):
                    return ValidateUSContactSeasonalCollection(lookupData);
                default:
                    return ValidateUSContactCollection(lookupData);
            }
        }

        /// <summary>
        /// Performs a United States address validation against the seasonal addresses in the provided contact list.
        /// </summary>
        /// <param name="lookupData">The collection of contacts containing the list of addresses to be validated.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSContactSeasonalCollection(DataSet lookupData)
        {
            // Seasonal batch path keyed by CNTCTKEY. It uses the same remote address validation
            // files as the regular contact path, so two such runs at once would delete and
            // overwrite each other's remote files.
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSContactSeasonalCollection()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Seasonal Contact Addresses Process");

            // SeasonalsValidated counts accepted rows across all batches of this call;
            // UpdateSeasonalAddresses increments it.
            SeasonalsValidated = 0;

            try
            {
                DataTable requestDSDataTable = null; CreateCommonDataTable(ref requestDSDataTable);
                int indexStart = 0, indexEnd = lookupData.Tables[0].Rows.Count;
                // Same batching as ValidateUSAddressCollection: a block count of 0 means one batch
                // holding every row.
                int batchSize = _recordBlockCount == 0 ? indexEnd : _recordBlockCount;

                while (indexStart < lookupData.Tables[0].Rows.Count)
                {
                    ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, String.Format("Validating batch {0} to {1} out of {2}", indexStart, indexStart + batchSize, indexEnd));

                    // true selects the SEAS* source columns. Only the CassRequest run type fills
                    // the table, so these batches depend on passing that type.
                    PopulateContactInputDataTable(true, indexStart, indexStart + batchSize, lookupData, CassRunType.CassRequest, ref requestDSDataTable);

                    result += this.DeleteRemoteFiles(_addrValInputFilePath, _addrValOutputFilePath, _addrValOutputUndeliverableFilePath, _addrValOutputErrorFilePath);

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        // Writes rows 0 to batchSize of the current block table; for a short final
                        // block the writer stops at that table's row count.
                        result += this.WriteRemoteInputFile(_addrValInputFilePath, requestDSDataTable, 0, batchSize);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += this.RunRemoteAnchorJob(_addrValBatchFilePath);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        // A schema-only copy, so only this batch's results are applied to the
                        // lookup rows.
                        DataTable responseDSDataTable = requestDSDataTable.Clone();
                        result += this.ReadAllRemoteOutputFiles(ref responseDSDataTable, _addrValOutputFilePath, _addrValOutputUndeliverableFilePath, _addrValOutputErrorFilePath);

                        if (result.IsSuccess && (result.Severity != SeverityLevel))
                        {
                            // Unlike UpdateAddresses, the seasonal update returns a Result, and a
                            // failure while applying rows is combined into the batch result here.
                            result += this.UpdateSeasonalAddresses(responseDSDataTable, ref lookupData, CassRunType.CassRequest);
                        }
                    }

                    indexStart += batchSize;
                }
            }
            catch (Exception error)
            {
                result = GetGeneralException(error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Seasonal Contact Addresses Process");

            return result;
        }

        /// <summary>
        /// Performs a United States address validation against the regular addresses in the provided contact list.
        /// </summary>
        /// <param name="lookupData">The collection of contacts containing the list of addresses to be validated.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        public Result ValidateUSContactCollection(DataSet lookupData)
        {
            // Regular-address counterpart of the seasonal collection method; both share the remote
            // address validation file paths.
            const String LOG_SOURCE = "AnchorUSComponent:ValidateUSContactCollection()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Validation US Contact Addresses Process");

            // ContactsValidated is reset once per call, so the count that UpdateContactAddresses
            // logs is cumulative across batches: after two all-valid blocks of 100 rows, the
            // second log line reads Processed 100 recs and 200 valid.
            ContactsValidated = 0;

            try
            {
                DataTable requestDSDataTable = null; CreateCommonDataTable(ref requestDSDataTable);
                // batchSize follows the same rule as the other collection methods, and indexEnd is
                // only used for the log message.
                int indexStart = 0, indexEnd = lookupData.Tables[0].Rows.Count, batchSize = _recordBlockCount == 0 ? indexEnd : _recordBlockCount;

                while (indexStart < lookupData.Tables[0].Rows.Count)
                {
                    //Populate the data table with input information
                    //Records are selected from lookup data ignoring any previously updated records
                    //Based on the record block count configuration not every row in the current lookup
                    //data table will be validated.
                    PopulateContactInputDataTable(false, indexStart, indexStart + batchSize, lookupData, CassRunType.CassRequest, ref requestDSDataTable);

                    //Log Batch Number
                    ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, String.Format("Validating batch {0} to {1} out of {2}", indexStart, indexStart + _recordBlockCount, indexEnd));

                    // Old input and output files are removed before each batch so that an earlier
                    // batch's results cannot be read as this batch's.
                    result += this.DeleteRemoteFiles(_addrValInputFilePath, _addrValOutputFilePath, _addrValOutputUndeliverableFilePath, _addrValOutputErrorFilePath);

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += this.WriteRemoteInputFile(_addrValInputFilePath, requestDSDataTable, 0, batchSize);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += this.RunRemoteAnchorJob(_addrValBatchFilePath);
                    }

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        DataTable responseDSDataTable = requestDSDataTable.Clone();
                        result += this.ReadAllRemoteOutputFiles(ref responseDSDataTable, _addrValOutputFilePath, _addrValOutputUndeliverableFilePath, _addrValOutputErrorFilePath);

                        if (result.IsSuccess && (result.Severity != SeverityLevel))
                        {
                            // Writes standardized values or failure status into the lookup rows
                            // found by ContactKey.
                            result += this.UpdateContactAddresses(responseDSDataTable, ref lookupData, CassRunType.CassRequest);
                        }
                    }

                    indexStart += batchSize;
                }
            }
            catch (Exception error)
            {
                result = GetGeneralException(error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Validation US Contact Addresses Process");

            return result;
        }

        /// <summary>
        /// Updates the corresponding rows of the lookup data using the values in the response data passed in from the response server application.
        /// </summary>
        /// <param name="responseData">The data table containing the list of loaded with values from the response parse.</param>
        /// <param name="lookupData">The data table containing the data from which to update the seasonal address information.</param>
        /// <param name="cassRunType">Indicates the type of run based on the request type passed in via the config file.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result UpdateSeasonalAddresses(DataTable responseData, ref DataSet lookupData, CassRunType cassRunType)
        {
            // Applies response rows to the seasonal columns of the contact rows. A single catch
            // surrounds the whole loop, so the first failing row ends processing for the rest of
            // the batch.
            const String LOG_SOURCE = "AnchorUSComponent:UpdateSeasonalAddresses()";

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started UpdateSeasonalAddresses");

            Result result = Result.Success;
            // invalidRecordCount and currentRowCount are local to this call, while
            // SeasonalsValidated is not reset here, so the summary log mixes per-batch and
            // cumulative counts.
            int invalidRecordCount = 0, currentRowCount = 0;
            String contactKey = NullDefault.StringDefault;

            try
            {
                DataRow lookupRow = null;

                for (int i = 0; i < responseData.Rows.Count; i++)
                {
                    currentRowCount += 1;

                    // Find needs a primary key holding CNTCTKEY values. If no row matches, Find
                    // returns null and reading CNTCTKEY throws, and the catch around the loop
                    // returns FAILEDBatchValidation with the remaining rows unprocessed.
                    lookupRow = lookupData.Tables[0].Rows.Find(responseData.Rows[i]["ContactKey"]);
                    // Get the Contact Key for error logging should it be needed
                    contactKey = lookupRow["CNTCTKEY"].ToString();
                    // The validation date is set on every matched row, whether it passed or
                    // failed.
                    lookupRow["SEASCASSVALIDATIONDT"] = DateTime.Now;

                    // A row counts as rejected when the run type is CassRequest and its Status is
                    // not blank; the exception readers set Status to F, while the output-file
                    // reader never sets it.
                    if (((cassRunType == CassRunType.CassRequest) && (responseData.Columns.Contains("Status"))) &&
                        (!String.IsNullOrWhiteSpace(responseData.Rows[i]["Status"].ToString())))
                    {
                        // Rejected seasonal rows get version 0 and the status and footnote
                        // description from the exception file, and keep their existing address.
                        lookupRow["SEASCASSVER"] = 0;
                        lookupRow["SEASCASSVALIDATIONSTATUS"] = responseData.Rows[i]["Status"].ToString();
                        lookupRow["SEASCASSVALIDATIONDESC"] = responseData.Rows[i]["Status.Code"].ToString();

                        invalidRecordCount++;
                    }
                    else
                    {
                        //Info Contact
                        lookupRow["SEASADDR1"] = responseData.Rows[i]["AddressLine1"].ToString();
                        // AddressLine2 and the optional columns are copied only when the response
                        // schema has them; tables cloned from the common schema always do.
                        if (responseData.Columns.Contains("AddressLine2"))
                        {
                            lookupRow["SEASADDR2"] = responseData.Rows[i]["AddressLine2"].ToString();
                        }
                        lookupRow["SEASCITY"] = responseData.Rows[i]["City"].ToString();
                        lookupRow["SEASSTATE"] = responseData.Rows[i]["State"].ToString();
                        lookupRow["SEASZIP"] = responseData.Rows[i]["PostalCode"].ToString();

                        if (responseData.Columns.Contains("CarrierRoute"))
                        {
                            lookupRow["SEASCARRT"] = responseData.Rows[i]["CarrierRoute"].ToString();
                        }

                        if (responseData.Columns.Contains("DPVFootnote"))
                        {
                            // The DPVFootnote value is stored in SEASDPC, and ELotNumber below
                            // goes to SEASLOT.
                            lookupRow["SEASDPC"] = responseData.Rows[i]["DPVFootnote"].ToString();
                        }

                        if (responseData.Columns.Contains("ELotNumber"))
                        {
                            lookupRow["SEASLOT"] = responseData.Rows[i]["ELotNumber"].ToString();
                        }

                        if (responseData.Columns.Contains("Barcode"))
                        {
                            int barCode = 0;
                            // ParseBarCode reduces the barcode text to a number; text that does
                            // not parse is stored as 0.
                            ParseBarCode(responseData.Rows[i]["Barcode"].ToString(), out barCode);

                            lookupRow["SEASCASSBARCODE"] = barCode;
                        }

                        lookupRow["SEASCASSVER"] = 1;

                        // CassRequest clears the seasonal status and description. CassRequestSsa
                        // copies them from the response, and any other run type leaves them as
                        // they were.
                        switch (cassRunType)
                        {
                            case (CassRunType.CassRequest):
                                lookupRow["SEASCASSVALIDATIONSTATUS"] = NullDefault.StringDefault;
                                lookupRow["SEASCASSVALIDATIONDESC"] = NullDefault.StringDefault;
                                break;
                            case (CassRunType.CassRequestSsa):
                                lookupRow["SEASCASSVALIDATIONSTATUS"] = responseData.Rows[i]["Status"].ToString();
                                //concactenate the two

                                lookupRow["SEASCASSVALIDATIONDESC"] = String.Format("{0}: {1}", responseData.Rows[i]["Status.Code"].ToString(), responseData.Rows[i]["Status.Description"].ToString());
                                break;
                        }

                        SeasonalsValidated++;
                    }
                }

                ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, String.Format("Processed {0} recs.  {1} valid.  {2} errors", currentRowCount, SeasonalsValidated, invalidRecordCount));
            }
            catch (Exception error)
            {
                // contactKey holds the CNTCTKEY of the last row whose lookup succeeded, so when
                // Find itself fails, the message names the previous row's key.
                result += new Result(AnchorUSResultCodes.FAILEDBatchValidation, SeverityLevel,
                    "Failed to assign cass related values to the contact - " + contactKey + " record in UpdateSeasonalAddresses(). " + error.Message, error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished UpdateSeasonalAddresses");

            return result;
        }

        /// <summary>
        /// Populates the input data table with the contact data in the specified range of data from the provided dataset.
        /// </summary>
        /// <param name="seasonal">Indicates whether the seasonal addresses of the contacts are to be used instead of the regular addresses.</param>
        /// <param name="indexStart">The starting point in the specified dataset from which to place the first address into a row in the input data table.</param>
        /// <param name="indexEnd">The ending point in the specified dataset which identifies the end of the records to be placed into the input data table.</param>
        /// <param name="lookupData">The data set containing the list of contact addresses to validate.</param>
        /// <param name="cassRunType">The type of request that is being run, used to determine what data needs to be populated in the output table.</param>
        /// <param name="dataTable">A reference to the data table structure into which the specified contact address information will be place for further processing.</param>
        /// <returns>The final number of rows in the data table.</returns>
        private static int PopulateContactInputDataTable(bool seasonal, int indexStart, int indexEnd, DataSet lookupData, CassRunType cassRunType, ref DataTable dataTable)
        {
            // Copies one block of contact rows into the common schema, taking either the seasonal
            // or the regular address columns.
            const String LOG_SOURCE = "AnchorUSComponent:PopulateContactInputDataTable()";

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Starting PopulateContactInputDataTable");

            // Clear keeps the schema and removes the previous block's rows.
            dataTable.Clear();

            // Same nine-digit RunKey as in PopulateAddressInputDataTable, built from day through
            // tenth of a second and shared by every row in the block.
            int runKey = Convert.ToInt32(DateTime.Now.ToString("ddHHmmssf"));

            if (indexEnd > lookupData.Tables[0].Rows.Count)
            {
                indexEnd = lookupData.Tables[0].Rows.Count;
            }

            // Only CassRequest copies rows; any other run type leaves the table empty but still
            // returns the length of the clipped range.
            switch (cassRunType)
            {
                case CassRunType.CassRequest:

                    for (int i = indexStart; i < indexEnd; i++)
                    {
                        DataRow sourceRow = lookupData.Tables[0].Rows[i];
                        DataRow destRow = dataTable.NewRow();

                        // The seasonal flag chooses between the SEAS* source columns and the
                        // regular ADDR1, ADDR2, CITY, STATE and ZIP columns; both cases send the
                        // stored barcode as text.
                        if (seasonal)
                        {
                            destRow["AddressLine1"] = CASSHelper.GetStringValue(sourceRow["SEASADDR1"]);
                            destRow["AddressLine2"] = CASSHelper.GetStringValue(sourceRow["SEASADDR2"]);
                            destRow["City"] = CASSHelper.GetStringValue(sourceRow["SEASCITY"]);
                            destRow["State"] = CASSHelper.GetStringValue(sourceRow["SEASSTATE"]);
                            destRow["PostalCode"] = CASSHelper.GetStringValue(sourceRow["SEASZIP"]);
                            destRow["Barcode"] = CASSHelper.GetIntValue(sourceRow["SEASCASSBARCODE"]).ToString();
                        }
                        else
                        {
                            destRow["AddressLine1"] = CASSHelper.GetStringValue(sourceRow["ADDR1"]);
                            destRow["AddressLine2"] = CASSHelper.GetStringValue(sourceRow["ADDR2"]);
                            destRow["City"] = CASSHelper.GetStringValue(sourceRow["CITY"]);
                            destRow["State"] = CASSHelper.GetStringValue(sourceRow["STATE"]);
                            destRow["PostalCode"] = CASSHelper.GetStringValue(sourceRow["ZIP"]);
                            destRow["Barcode"] = CASSHelper.GetIntValue(sourceRow["CASSBARCODE"]).ToString();
                        }

                        destRow["RunKey"] = runKey;
                        // CNTCTKEY travels as ContactKey through the input and output files and is
                        // the key used to find the source row when the results come back.
                        destRow["ContactKey"] = CASSHelper.GetIntValue(sourceRow["CNTCTKEY"]);

                        dataTable.Rows.Add(destRow);
                    }

                    break;
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished PopulateContactInputDataTable");

            return indexEnd - indexStart;
        }

        /// <summary>
        /// Updates the corresponding rows of the lookup data using the values in the response data passed in from the response server application.
        /// </summary>
        /// <param name="responseData">The data table containing the list of loaded with values from the response parse.</param>
        /// <param name="lookupData">The data table containing the data from which to update the regular contact address information.</param>
        /// <param name="cassRunType">The type of request that is being run, used to determine what data needs to be populated in the output table.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result UpdateContactAddresses(DataTable responseData, ref DataSet lookupData, CassRunType cassRunType)
        {
            // Applies response rows to the regular contact columns. As in the seasonal version,
            // there is no per-row catch, so the first failing row ends processing of the batch.
            const String LOG_SOURCE = "AnchorUSComponent:UpdateContactAddresses()";

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started UpdateContactAddresses");

            Result result = Result.Success;
            String contactKey = NullDefault.StringDefault;
            int invalidRecordCount = 0, currentRowCount = 0;

            try
            {
                DataRow lookupRow = null;

                for (int i = 0; i < responseData.Rows.Count; i++)
                {
                    currentRowCount += 1;

                    // Same lookup rule as the seasonal version: Find needs a primary key holding
                    // CNTCTKEY values, and an unmatched key throws inside the loop and ends the
                    // batch with FAILEDBatchValidation.
                    lookupRow = lookupData.Tables[0].Rows.Find(responseData.Rows[i]["ContactKey"]);
                    // Get the Contact Key for error logging should it be needed
                    contactKey = lookupRow["CNTCTKEY"].ToString();
                    lookupRow["CASSVALIDATIONDT"] = DateTime.Now;

                    // Rejected rows keep their stored address and get CASSVER 0 plus the status
                    // and footnote description from the exception file.
                    if (((cassRunType == CassRunType.CassRequest) && (responseData.Columns.Contains("Status"))) &&
                        (!String.IsNullOrWhiteSpace(responseData.Rows[i]["Status"].ToString())))
                    {
                        lookupRow["CASSVER"] = 0;
                        lookupRow["CASSVALIDATIONSTATUS"] = responseData.Rows[i]["Status"].ToString();
                        lookupRow["CASSVALIDATIONDESC"] = responseData.Rows[i]["Status.Code"].ToString();

                        invalidRecordCount++;
                    }
                    else
                    {
                        //Info Contact
                        lookupRow["ADDR1"] = responseData.Rows[i]["AddressLine1"].ToString();
                        if (responseData.Columns.Contains("AddressLine2"))
                        {
                            lookupRow["ADDR2"] = responseData.Rows[i]["AddressLine2"].ToString();
                        }

                        lookupRow["CITY"] = responseData.Rows[i]["City"].ToString();
                        lookupRow["STATE"] = responseData.Rows[i]["State"].ToString();
                        lookupRow["ZIP"] = responseData.Rows[i]["PostalCode"].ToString();

                        if (responseData.Columns.Contains("CarrierRoute"))
                        {
                            lookupRow["CARRT"] = responseData.Rows[i]["CarrierRoute"].ToString();
                        }

                        if (responseData.Columns.Contains("DPVFootnote"))
                        {
                            // DPVFootnote is stored in DPC, and ELotNumber below goes to LOT.
                            lookupRow["DPC"] = responseData.Rows[i]["DPVFootnote"].ToString();
                        }

                        if (responseData.Columns.Contains("ELotNumber"))
                        {
                            lookupRow["LOT"] = responseData.Rows[i]["ELotNumber"].ToString();
                        }

                        if (responseData.Columns.Contains("Barcode"))
                        {
                            int barCode = 0;
                            ParseBarCode(responseData.Rows[i]["Barcode"].ToString(), out barCode);

                            // Stores the number that ParseBarCode extracts, or 0 when the text
                            // does not parse.
                            lookupRow["CASSBARCODE"] = barCode;
                        }

                        lookupRow["CASSVER"] = 1;

                        switch (cassRunType)
                        {
                            case (CassRunType.CassRequest):
                                lookupRow["CASSVALIDATIONSTATUS"] = NullDefault.StringDefault;
                                lookupRow["CASSVALIDATIONDESC"] = NullDefault.StringDefault;
                                break;
                            case (CassRunType.CassRequestSsa):
                                lookupRow["CASSVALIDATIONSTATUS"] = responseData.Rows[i]["Status"].ToString();
                                //concactenate the two
                                lookupRow["CASSVALIDATIONDESC"] = String.Format("{0}: {1}", responseData.Rows[i]["Status.Code"].ToString(), responseData.Rows[i]["Status.Description"].ToString());
                                break;
                        }

                        // Incremented only for accepted rows, so the counter covers every batch of
                        // the current ValidateUSContactCollection call.
                        ContactsValidated++;
                    }
                }

                ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, String.Format("Processed {0} recs.  {1} valid.  {2} errors", currentRowCount, ContactsValidated, invalidRecordCount));
            }
            catch (Exception error)
            {
                result += new Result(AnchorUSResultCodes.FAILEDBatchValidation, SeverityLevel,
                    "Failed to assign cass related values to the contact - " + contactKey + " record in UpdateContactAddresses(). " + error.Message, error);
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished UpdateContactAddresses");

            return result;
        }

        /// <summary>
        /// Manipulates the input value to extract out the eLot number from the barcode
        /// returned from the CASS process.
        /// </summary>
        /// <param name="input">The value that represents the barcode metric to convert.</param>
        /// <param name="barCode">If the call is successful then the passed in value will be set to the integer representation of the barcode. Otherwise, the value will be set to zero (0).</param>
        private void ParseBarCode(String input, out int barCode)
        {
            //takes the barcode and converts it to an int removing the first ten characters
            if (input.Length > 10)
            {
                // Drops the first ten characters and parses the rest, so "12345678900042" yields
                // 42 from "0042"; text of ten characters or fewer is parsed whole. A parse that
                // fails or overflows leaves barCode at 0.
                int.TryParse(input.Substring(10), out barCode);
            }
            else
            {
                int.TryParse(input, out barCode);
            }
        }

        /// <summary>
        /// Executes the provided cmd file on the remote server using the remote PAEXEC server process. The network access information stored in the application value is used to access the remote server.
        /// </summary>
        /// <param name="batchFilePath">The path of the batch file to run on the remote server.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result RunRemoteAnchorJob(String batchFilePath)
        {
            // Builds the PAExec.exe command line that runs the configured batch file on _host and
            // passes it to InternalRunAnchorJob.
            const String LOG_SOURCE = "AnchorUSComponent:RunRemoteAnchorJob()";

            // These credentials for PAExec.exe come from ServerApplication.SysConfig, which is
            // separate from the NetworkAccess element that supplies the LogonUser account
            // elsewhere in this class.
            String domainUser = ServerApplication.SysConfig.NetworkAccessDomain + @"\" + ServerApplication.SysConfig.NetworkAccessUser;
            String password = ServerApplication.SysConfig.NetworkAccessPassword;
            // PAExec.exe must sit in the bin folder under the application path;
            // InternalRunAnchorJob checks that it exists before starting it.
            String filePath = Path.Combine(ServerApplication.Path, @"bin\PAExec.exe");

            //enable run as the anchor process user so file permissions work properly
            string commandArgs = String.Format(@"\\{0} {1} -u ""{2}"" -p ""{3}"" ""{4}""", _host, _paexecArgs, domainUser, password, batchFilePath);

            // The logged command line shows asterisks in place of the password; the real arguments
            // built above are passed on unchanged.
            if (ServerApplication.IsLogging(ResultSeverity.Information))
            {
                string commandArgsLog = String.Format(@"\\{0} {1} -u ""{2}"" -p ""{3}"" ""{4}""", _host, _paexecArgs, domainUser, "**********", batchFilePath);
                ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Executing: " + filePath + " " + commandArgsLog);
            }


            // The returned Result covers logon, launch and exit code, and the collection methods
            // gate the read-back step on it.
            return InternalRunAnchorJob(filePath, commandArgs);
        }

        /// <summary>
        /// Executes the provided command and arguements through a process against
        /// the batch file defined in the configuration. This task is run as a separate process
        /// so that it may be ran under a different user context.
        /// </summary>
        /// <param name="filePath">The full path to the batch file to use via the command.</param>
        /// <param name="commandArgs">The command to execute along with the batch file to use as arguments.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result InternalRunAnchorJob(String filePath, String commandArgs)
        {
            // Starts the local launcher under the impersonated network account, relays its output
            // to the log, and turns a missing executable, a non-zero exit code or an exception
            // into a Result.
            const String LOG_SOURCE = "AnchorUSComponent:InternalRunAnchorJob()";

            Result result = Result.Success;
            IntPtr token = IntPtr.Zero;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Execution of the Anchor Process on " + _host);

            // If logon fails, FAILEDBatchProcessLogon is returned at once and the finish log entry
            // is never written.
            if (LogonUser(_remoteUserName, _remoteDomain, _remotePassword, LOGON_TYPE_INTERACTIVE, LOGON_TYPE_PROVIDER_DEFAULT, ref token))
            {
                WindowsIdentity identity = new WindowsIdentity(token);
                // Impersonation lasts until context.Undo in the finally block, so the existence
                // check and the process start run under the network account.
                WindowsImpersonationContext context = identity.Impersonate();

                try
                {
                    if (File.Exists(filePath))
                    {
                        ProcessStartInfo processStartInfo = new ProcessStartInfo();
                        processStartInfo.FileName = filePath;
                        processStartInfo.Arguments = commandArgs;
                        // UseShellExecute must be false for redirection. BeginOutputReadLine and
                        // BeginErrorReadLine then raise the handlers for each line, logging
                        // standard output as information and standard error as errors.
                        processStartInfo.UseShellExecute = false;
                        processStartInfo.RedirectStandardOutput = true;
                        processStartInfo.RedirectStandardError = true;

                        Process batchProcess = new Process();
                        batchProcess.OutputDataReceived += (sender, e) => ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Batch Output: " + e.Data);
                        batchProcess.ErrorDataReceived += (sender, e) => ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Error, 0, "Batch Error: " + e.Data);
                        batchProcess.StartInfo = processStartInfo;
                        batchProcess.Start();
                        batchProcess.BeginOutputReadLine();
                        batchProcess.BeginErrorReadLine();
                        // WaitForExit without a timeout blocks the calling thread until the
                        // started process ends.
                        batchProcess.WaitForExit();

                        // Any non-zero exit code of the started process becomes
                        // ErrorRemoteProcessExitCode, and the process output can be read in the
                        // log entries written above.
                        if (batchProcess.ExitCode != 0)
                        {
                            result += new Result(AnchorUSResultCodes.ErrorRemoteProcessExitCode, SeverityLevel,
                                "Failed to execute batch process on server.  Exit code is " + batchProcess.ExitCode + ". See log for output.");
                        }

                        batchProcess.Dispose();
                    }
                    else
                    {
                        result += new Result(AnchorUSResultCodes.FailedToLaunchRemoteProcess, SeverityLevel,
                            "Unable to find the file '" + filePath + "' required to initiate the anchor process");
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.FAILEDExecutingRemoteProcess, SeverityLevel,
                        "UNHANDLED exception occurred in InternalRunAnchorJob()", error);
                }
                finally
                {
                    // Undo runs before the handle is closed, so the thread returns to its own
                    // identity even when starting the process threw.
                    context.Undo();

                    if (token != IntPtr.Zero)
                    {
                        CloseHandle(token);
                    }
                }

                identity.Dispose();
            }
            else
            {
                return new Result(AnchorUSResultCodes.FAILEDBatchProcessLogon, SeverityLevel,
                    "System failed to connect to the Server with provided credentials");
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Execution of the anchor CASS Server");

            return result;
        }

        /// <summary>
        /// Writes out an input file required by the processing server to begin testing the data against a third party software.
        /// </summary>
        /// <param name="inputFile">The path and name of the input file on the processing server.</param>
        /// <param name="inputData">The DataTable containing the addresses to be written to the input file.</param>
        /// <param name="indexStart">The starting point of the DataTable that is to be written to the input file.</param>
        /// <param name="batchSize">The number of records to grab from the total set of data to be validated.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result WriteRemoteInputFile(String inputFile, DataTable inputData, int indexStart, int batchSize)
        {
            // Writes one block of the common table as a quoted CSV file on the remote share while
            // impersonating the network account.
            const String LOG_SOURCE = "AnchorUSComponent:WriteRemoteInputFile()";

            Result result = Result.Success;
            String remoteFilePath = NullDefault.StringDefault;
            // The configured input path is appended to two backslashes and the host name, which
            // gives a UNC path on the remote share.
            remoteFilePath = @"\\" + _host + inputFile;
            IntPtr token = IntPtr.Zero;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Creation/Writing of the Remote Files");

            if (LogonUser(_remoteUserName, _remoteDomain, _remotePassword, LOGON_TYPE_INTERACTIVE, LOGON_TYPE_PROVIDER_DEFAULT, ref token))
            {
                WindowsIdentity identity = new WindowsIdentity(token);
                WindowsImpersonationContext context = identity.Impersonate();
                StreamWriter remoteFileWriter = null;

                try
                {
                    // StreamWriter with only a path overwrites any existing file;
                    // DeleteRemoteFiles normally removes it first.
                    remoteFileWriter = new StreamWriter(remoteFilePath);
                    DataRow row = null;
                    // Bounded both by indexStart + batchSize and by the table's row count, so a
                    // final block of 50 rows with a batchSize of 100 writes rows 0 to 49.
                    for (int i = indexStart; i < (indexStart + batchSize) && i < inputData.Rows.Count; i++)
                    {
                        row = inputData.Rows[i];
                        // Sixteen fields in a fixed order; the readers map positions 0 to 14 back
                        // to the same columns. The SendOverride position is always written as 0,
                        // and free-text fields have each double quote doubled, so 12 "B" St
                        // becomes 12 ""B"" St.
                        String[] lineArray = new String[] {
                                    row["RunKey"].ToString(),
                                    row["EntityKey"].ToString(),
                                    row["AccountKey"].ToString(),
                                    row["ContactKey"].ToString(),
                                    row["SendToLine1"].ToString().Replace("\"", "\"\""),
                                    row["SendToLine2"].ToString().Replace("\"", "\"\""),
                                    row["AddressLine1"].ToString().Replace("\"", "\"\""),
                                    row["AddressLine2"].ToString().Replace("\"", "\"\""),
                                    row["City"].ToString().Replace("\"", "\"\""),
                                    row["State"].ToString().Replace("\"", "\"\""),
                                    row["PostalCode"].ToString().Replace("\"", "\"\""),
                                    row["EMail"].ToString().Replace("\"", "\"\""),
                                    row["DeliveryOption"].ToString(),
                                    "0",
                                    row["SendCopiesQuantity"].ToString(),
                                    row["Barcode"].ToString()
                            };

                        // Every field is wrapped in double quotes and the fields are joined with a
                        // comma, so each row becomes "v1","v2",…,"v16".
                        remoteFileWriter.WriteLine("\"" + String.Join("\",\"", lineArray) + "\"");
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorWritingRemoteInputFile, SeverityLevel,
                        "UNHANDLED exception occurred in WriteRemoteInputFile(). " + error.Message, error);
                }
                finally
                {
                    // The writer is closed before impersonation is undone, so the file is flushed
                    // while the network account's access still applies.
                    if (remoteFileWriter != null)
                    {
                        remoteFileWriter.Close();
                    }

                    context.Undo();

                    if (token != IntPtr.Zero)
                    {
                        CloseHandle(token);
                    }
                }

                identity.Dispose();
            }
            else
            {
                return new Result(AnchorUSResultCodes.FAILEDBatchProcessLogon, SeverityLevel,
                    "System failed to connect to the Server with provided credentials");
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Creation/Writing of the Remote Files");

            return result;
        }

        /// <summary>
        /// Reads all output and exception files from the processing server past the validation and appends the valid records to the provided data table.
        /// </summary>
        /// <param name="outputData">A reference to the DataTable containing all the address validation responses combined.</param>
        /// <param name="outputFilePath">The full path an name of the file that is the primary generated output from the process.</param>
        /// <param name="undeliverableFilePath">The full path an name of the file that is the secondary generated output from the process - contains data not valid in the normal output file.</param>
        /// <param name="errorFilePath">The full path an name of the file that is the tertiary generated output from the process - contains data not valid in the normal output file.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ReadAllRemotePresortOutputFiles(ref DataTable outputData, String outputFilePath, String undeliverableFilePath, String errorFilePath)
        {
            // Impersonates once and reads all three presort result files into one table.
            const String LOG_SOURCE = "AnchorUSComponent:ReadAllRemotePresortOutputFiles()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Reading/Importing Remote Files");

            IntPtr token = IntPtr.Zero;

            if (LogonUser(_remoteUserName, _remoteDomain, _remotePassword, LOGON_TYPE_INTERACTIVE, LOGON_TYPE_PROVIDER_DEFAULT, ref token))
            {
                WindowsIdentity identity = new WindowsIdentity(token);
                WindowsImpersonationContext context = identity.Impersonate();

                try
                {
                    // The three files are read in order: output, non-qualified, then error. Each
                    // later file is read only while the gate passes, and every reader appends to
                    // the same outputData.
                    result += ReadRemotePresortOutputFile(outputFilePath, ref outputData);

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += ReadRemotePresortOutputFile(undeliverableFilePath, ref outputData);

                        if (result.IsSuccess && (result.Severity != SeverityLevel))
                        {
                            result += ReadRemotePresortOutputExceptionFile(errorFilePath, ref outputData);
                        }
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorReadingAnchorOutputFile, SeverityLevel,
                        "UNHANDLED exception occurred in ReadAllRemotePresortOutputFiles(). " + error.Message, error);
                }
                finally
                {
                    context.Undo();

                    if (token != IntPtr.Zero)
                    {
                        CloseHandle(token);
                    }
                }

                identity.Dispose();
            }
            else
            {
                return new Result(AnchorUSResultCodes.FAILEDBatchProcessLogon, SeverityLevel,
                    "System failed to connect to the Server with provided credentials");
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Reading/Importing of the Remote Files");

            return result;
        }

        /// <summary>
        /// Reads all output and exception files from the processing server past the validation and appends the valid records to the provided data table.
        /// </summary>
        /// <param name="outputData">A reference to the DataTable containing all the address validation responses combined.</param>
        /// <param name="outputFilePath">The full path an name of the file that is the primary generated output from the process.</param>
        /// <param name="undeliverableFilePath">The full path an name of the file that is the secondary generated output from the process - contains data not valid in the normal output file.</param>
        /// <param name="errorFilePath">The full path an name of the file that is the tertiary generated output from the process - contains data not valid in the normal output file.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ReadAllRemoteOutputFiles(ref DataTable outputData, String outputFilePath, String undeliverableFilePath, String errorFilePath)
        {
            // Address validation counterpart: it reads the output file with its full street parts,
            // then the undeliverable and error files through the exception reader, which marks
            // their rows failed.
            const String LOG_SOURCE = "AnchorUSComponent:ReadRemoteOutputFiles()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Reading/Importing Remote Files");

            IntPtr token = IntPtr.Zero;

            if (LogonUser(_remoteUserName, _remoteDomain, _remotePassword, LOGON_TYPE_INTERACTIVE, LOGON_TYPE_PROVIDER_DEFAULT, ref token))
            {
                WindowsIdentity identity = new WindowsIdentity(token);
                WindowsImpersonationContext context = identity.Impersonate();

                try
                {
                    result += ReadRemoteOutputFile(outputFilePath, ref outputData);

                    if (result.IsSuccess && (result.Severity != SeverityLevel))
                    {
                        result += ReadRemoteOutputExceptionFile(ref outputData, undeliverableFilePath);

                        if (result.IsSuccess && (result.Severity != SeverityLevel))
                        {
                            result += ReadRemoteOutputExceptionFile(ref outputData, errorFilePath);
                        }
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorReadingAnchorOutputFile, SeverityLevel,
                        "UNHANDLED exception occurred in ReadRemoteOutputFiles(). " + error.Message, error);
                }
                finally
                {
                    context.Undo();

                    if (token != IntPtr.Zero)
                    {
                        CloseHandle(token);
                    }
                }

                identity.Dispose();
            }
            else
            {
                return new Result(AnchorUSResultCodes.FAILEDBatchProcessLogon, SeverityLevel,
                    "System failed to connect to the Server with provided credentials");
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Reading/Importing of the Remote Files");

            return result;
        }

        /// <summary>
        /// Reads the provided output file from the provided file path and imports the records into the specified data table.
        /// </summary>
        /// <param name="outputFile">The full path and name of the output found generated by the third party verification server.</param>
        /// <param name="outputData">A reference to the DataTable containing all the address validation responses combined.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ReadRemotePresortOutputFile(String outputFile, ref DataTable outputData)
        {
            // Reads one presort result file from the remote share into outputData; the caller must
            // already be impersonating the network account.
            const String LOG_SOURCE = "AnchorUSComponent:ReadRemotePresortOutputFile()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Reading/Importing Remote Files");

            String remoteFilePath = NullDefault.StringDefault;
            remoteFilePath = @"\\" + _host + outputFile;

            // A missing file yields NoDataFound instead of an error, and the caller's gate then
            // decides whether the next file is read.
            if (File.Exists(remoteFilePath))
            {
                try
                {
                    // TextFieldParser handles quoted fields with doubled quotes, so text written
                    // by WriteRemoteInputFile comes back unescaped, one string array per line.
                    using (TextFieldParser parser = new TextFieldParser(remoteFilePath))
                    {
                        parser.TextFieldType = FieldType.Delimited;
                        parser.Delimiters = new String[] { "," };

                        while (!parser.EndOfData)
                        {
                            try
                            {
                                String[] currentRow = parser.ReadFields();
                                DataRow dataRow = outputData.NewRow();

                                dataRow["RunKey"] = Converter.CastToInt(currentRow[0]);
                                dataRow["EntityKey"] = Converter.CastToInt(currentRow[1]);
                                dataRow["AccountKey"] = Converter.CastToInt(currentRow[2]);
                                dataRow["ContactKey"] = Converter.CastToInt(currentRow[3]);
                                dataRow["SendToLine1"] = currentRow[4];
                                dataRow["SendToLine2"] = currentRow[5];
                                dataRow["AddressLine1"] = currentRow[6];
                                dataRow["AddressLine2"] = currentRow[7];
                                dataRow["City"] = currentRow[8];
                                dataRow["State"] = currentRow[9];
                                dataRow["PostalCode"] = currentRow[10];
                                dataRow["EMail"] = currentRow[11];
                                dataRow["DeliveryOption"] = Converter.CastToInt(currentRow[12]);
                                dataRow["SendOverride"] = currentRow[13];
                                dataRow["SendCopiesQuantity"] = currentRow[14];
                                // Presort rows keep fields 0 to 14 plus SortSequence from position
                                // 19; positions 15 to 18 are not stored. SortSequence is an int
                                // column, so the DataRow converts the text on assignment, and a
                                // non-numeric value throws.
                                dataRow["SortSequence"] = currentRow[19];

                                outputData.Rows.Add(dataRow);
                            }
                            catch (MalformedLineException error)
                            {
                                // Only a MalformedLineException skips one line. Any other error,
                                // such as a line with too few fields, goes to the outer catch and
                                // ends the read, and rows already added stay in the table.
                                result += new Result(AnchorUSResultCodes.ErrorReadingAnchorOutputRecord,
                                    SeverityLevel, "Line " + error.Message + " is invalid and will be skipped in ReadRemotePresortOutputFile(" + outputFile + "). ", error);
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorReadingAnchorOutputFile, SeverityLevel,
                        "UNHANDLED exception occurred in ReadRemotePresortOutputFile(" + outputFile + "). " + error.Message, error);
                }
            }
            else
            {
                result = Result.NoDataFound;
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Reading/Importing Remote Files");

            return result;
        }

        /// <summary>
        /// Reads the provided output file from the provided file path and imports the records into the specified data table.
        /// </summary>
        /// <param name="outputFile">The full path and name of the output found generated by the third party verification server.</param>
        /// <param name="outputData">A reference to the DataTable containing all the address validation responses combined.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ReadRemoteOutputFile(String outputFile, ref DataTable outputData)
        {
            // Reads the primary address validation output file; the caller must already be
            // impersonating the network account.
            const String LOG_SOURCE = "AnchorUSComponent:ReadRemoteOutputFile()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Reading/Importing Remote Files");

            String remoteFilePath = NullDefault.StringDefault;
            remoteFilePath = @"\\" + _host + outputFile;

            if (File.Exists(remoteFilePath))
            {
                try
                {
                    using (TextFieldParser parser = new TextFieldParser(remoteFilePath))
                    {
                        parser.TextFieldType = FieldType.Delimited;
                        parser.Delimiters = new String[] { "," };

                        while (!parser.EndOfData)
                        {
                            try
                            {
                                // Output rows use 27 positions: 0 to 14 echo the input, 15 to 21
                                // hold the parsed street parts, and then come carrier route, CASS
                                // footnote, DPV footnote, barcode and eLot number.
                                String[] currentRow = parser.ReadFields();
                                DataRow dataRow = outputData.NewRow();

                                dataRow["RunKey"] = Converter.CastToInt(currentRow[0]);
                                dataRow["EntityKey"] = Converter.CastToInt(currentRow[1]);
                                dataRow["AccountKey"] = Converter.CastToInt(currentRow[2]);
                                dataRow["ContactKey"] = Converter.CastToInt(currentRow[3]);
                                dataRow["SendToLine1"] = currentRow[4];
                                dataRow["SendToLine2"] = currentRow[5];
                                dataRow["AddressLine1"] = currentRow[6];
                                dataRow["AddressLine2"] = currentRow[7];
                                dataRow["City"] = currentRow[8];
                                dataRow["State"] = currentRow[9];
                                dataRow["PostalCode"] = currentRow[10];
                                dataRow["EMail"] = currentRow[11];
                                dataRow["DeliveryOption"] = Converter.CastToInt(currentRow[12]);
                                dataRow["SendOverride"] = currentRow[13];
                                dataRow["SendCopiesQuantity"] = currentRow[14];
                                dataRow["StreetHouseNumber"] = currentRow[15];
                                dataRow["StreetName"] = currentRow[16];
                                dataRow["StreetPreDirection"] = currentRow[17];
                                dataRow["StreetPostDirection"] = currentRow[18];
                                dataRow["StreetSecondaryNumber"] = currentRow[19];
                                dataRow["StreetSecondaryUnit"] = currentRow[20];
                                dataRow["StreetSuffix"] = currentRow[21];
                                dataRow["CarrierRoute"] = currentRow[22];
                                dataRow["CASSFootnote"] = currentRow[23];
                                dataRow["DPVFootnote"] = currentRow[24];
                                dataRow["Barcode"] = currentRow[25];
                                dataRow["ELotNumber"] = currentRow[26];

                                outputData.Rows.Add(dataRow);
                            }
                            catch (MalformedLineException error)
                            {
                                // A malformed line is recorded and skipped; any other failure ends
                                // the read through the outer catch and keeps the rows already
                                // added.
                                result += new Result(AnchorUSResultCodes.ErrorReadingAnchorOutputRecord,
                                    SeverityLevel, "Line " + error.Message + " is invalid and will be skipped in ReadRemoteOutputFile(" + outputFile + "). ", error);
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorReadingAnchorOutputFile, SeverityLevel,
                        "UNHANDLED exception occurred in ReadRemoteOutputFile(" + outputFile + "). " + error.Message, error);
                }
            }
            else
            {
                result = Result.NoDataFound;
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Reading/Importing Remote Files");

            return result;
        }

        /// <summary>
        /// Reads the provided output file from the provided file path and imports the records into the specified data table.
        /// </summary>
        /// <param name="filePath">The full path and name of the output exception file generated by the third party verification server.</param>
        /// <param name="outputExceptionData">A reference to the DataTable containing all the address validation error responses combined.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ReadRemotePresortOutputExceptionFile(String filePath, ref DataTable outputExceptionData)
        {
            // Reads the presort error file and marks every row in it as failed, so the rows still
            // appear in the response table MailUSPresort returns.
            const String LOG_SOURCE = "AnchorUSComponent:ReadRemotePresortOutputExceptionFile()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Reading/Importing Remote Exception File: " + filePath);

            String remoteFilePath = NullDefault.StringDefault;
            remoteFilePath = @"\\" + _host + filePath;

            if (File.Exists(remoteFilePath))
            {
                try
                {
                    using (TextFieldParser parser = new TextFieldParser(remoteFilePath))
                    {
                        parser.TextFieldType = FieldType.Delimited;
                        parser.Delimiters = new String[] { "," };

                        while (!parser.EndOfData)
                        {
                            try
                            {
                                // Uses the same positions as the presort output reader, including
                                // SortSequence from position 19, and then adds a fixed failure
                                // status.
                                String[] currentRow = parser.ReadFields();
                                DataRow dataRow = outputExceptionData.NewRow();

                                dataRow["RunKey"] = Converter.CastToInt(currentRow[0]);
                                dataRow["EntityKey"] = Converter.CastToInt(currentRow[1]);
                                dataRow["AccountKey"] = Converter.CastToInt(currentRow[2]);
                                dataRow["ContactKey"] = Converter.CastToInt(currentRow[3]);
                                dataRow["SendToLine1"] = currentRow[4];
                                dataRow["SendToLine2"] = currentRow[5];
                                dataRow["AddressLine1"] = currentRow[6];
                                dataRow["AddressLine2"] = currentRow[7];
                                dataRow["City"] = currentRow[8];
                                dataRow["State"] = currentRow[9];
                                dataRow["PostalCode"] = currentRow[10];
                                dataRow["EMail"] = currentRow[11];
                                dataRow["DeliveryOption"] = Converter.CastToInt(currentRow[12]);
                                dataRow["SendOverride"] = currentRow[13];
                                dataRow["SendCopiesQuantity"] = currentRow[14];
                                dataRow["SortSequence"] = currentRow[19];
                                // Status F sends these rows down the failure branch of the update
                                // methods, and Status.Code supplies the description they store.
                                dataRow["Status"] = "F";
                                dataRow["Status.Code"] = "Unable to validate.";

                                outputExceptionData.Rows.Add(dataRow);
                            }
                            catch (MalformedLineException error)
                            {
                                result += new Result(AnchorUSResultCodes.ErrorReadingAnchorExceptionRecord,
                                   SeverityLevel, "Line " + error.Message + " is invalid and will be skipped in ReadRemotePresortOutputExceptionFile(" + filePath + "). ", error);
                            }
                        }

                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorReadingAnchorExceptionFile, SeverityLevel,
                        "UNHANDLED exception occurred in ReadRemotePresortOutputExceptionFile(" + filePath + "). " + error.Message, error);
                }
            }
            else
            {
                result = Result.NoDataFound;
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Reading/Importing Remote Exception Files");

            return result;
        }

        /// <summary>
        /// Reads the provided output file from the provided file path and imports the records into the specified data table.
        /// </summary>
        /// <param name="outputExceptionData">A reference to the DataTable containing all the address validation error responses combined.</param>
        /// <param name="filePath">The full path and name of the output exception file generated by the third party verification server.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result ReadRemoteOutputExceptionFile(ref DataTable outputExceptionData, String filePath)
        {
            // Used for both the undeliverable and the error files of address validation, so every
            // row in either file is marked failed.
            const String LOG_SOURCE = "AnchorUSComponent:ReadRemoteOutputExceptionFile()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Reading/Importing Remote Exception File: " + filePath);

            String remoteFilePath = NullDefault.StringDefault;
            remoteFilePath = @"\\" + _host + filePath;

            if (File.Exists(remoteFilePath))
            {
                try
                {
                    using (TextFieldParser parser = new TextFieldParser(remoteFilePath))
                    {
                        parser.TextFieldType = FieldType.Delimited;
                        parser.Delimiters = new String[] { "," };

                        while (!parser.EndOfData)
                        {
                            try
                            {
                                String[] currentRow = parser.ReadFields();
                                DataRow dataRow = outputExceptionData.NewRow();

                                dataRow["RunKey"] = Converter.CastToInt(currentRow[0]);
                                dataRow["EntityKey"] = Converter.CastToInt(currentRow[1]);
                                dataRow["AccountKey"] = Converter.CastToInt(currentRow[2]);
                                dataRow["ContactKey"] = Converter.CastToInt(currentRow[3]);
                                dataRow["SendToLine1"] = currentRow[4];
                                dataRow["SendToLine2"] = currentRow[5];
                                dataRow["AddressLine1"] = currentRow[6];
                                dataRow["AddressLine2"] = currentRow[7];
                                dataRow["City"] = currentRow[8];
                                dataRow["State"] = currentRow[9];
                                dataRow["PostalCode"] = currentRow[10];
                                dataRow["EMail"] = currentRow[11];
                                dataRow["DeliveryOption"] = Converter.CastToInt(currentRow[12]);
                                dataRow["SendOverride"] = currentRow[13];
                                dataRow["SendCopiesQuantity"] = currentRow[14];
                                dataRow["StreetHouseNumber"] = currentRow[15];
                                dataRow["StreetName"] = currentRow[16];
                                dataRow["StreetPreDirection"] = currentRow[17];
                                dataRow["StreetPostDirection"] = currentRow[18];
                                dataRow["StreetSecondaryNumber"] = currentRow[19];
                                dataRow["StreetSecondaryUnit"] = currentRow[20];
                                dataRow["StreetSuffix"] = currentRow[21];
                                dataRow["CarrierRoute"] = currentRow[22];
                                // The footnotes are kept in locals because they both fill their
                                // own columns and build the description below.
                                String cassFootnote = currentRow[23];
                                String dpFootnote = currentRow[24];
                                dataRow["CASSFootnote"] = cassFootnote;
                                dataRow["DPVFootnote"] = dpFootnote;
                                dataRow["Barcode"] = currentRow[25];
                                dataRow["ELotNumber"] = currentRow[26];
                                dataRow["Status"] = "F";
                                // The description starts with a fixed phrase and appends each
                                // footnote that is not blank. A CASS footnote XY with a blank DPV
                                // footnote gives "Unable to validate.  CASS Footnote: XY".
                                String footnoteString = "Unable to validate.";

                                if (!String.IsNullOrWhiteSpace(cassFootnote))
                                {
                                    footnoteString = footnoteString + "  CASS Footnote: " + cassFootnote;
                                }

                                if (!String.IsNullOrWhiteSpace(dpFootnote))
                                {
                                    footnoteString = footnoteString + "  DPV Footnote: " + dpFootnote;
                                }

                                dataRow["Status.Code"] = footnoteString;

                                outputExceptionData.Rows.Add(dataRow);
                            }
                            catch (MalformedLineException error)
                            {
                                result += new Result(AnchorUSResultCodes.ErrorReadingAnchorExceptionRecord,
                                   SeverityLevel, "Line " + error.Message + " is invalid and will be skipped in ReadRemoteOutputExceptionFile(" + filePath + "). ", error);
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorReadingAnchorExceptionFile, SeverityLevel,
                        "UNHANDLED exception occurred in ReadRemoteOutputExceptionFile(" + filePath + "). " + error.Message, error);
                }
            }
            else
            {
                result = Result.NoDataFound;
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Reading/Importing Remote Exception Files");

            return result;
        }

        /// <summary>
        /// Used primarily by the validation data upload and clearing process - implementations of this can be simplified.
        /// Deletes the file specified from the provided remote file path, with the supplied network credentials.
        /// </summary>
        /// <param name="filePath">The full path of the file to be deleted.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result DeleteRemoteFile(String filePath)
        {
            // Deletes one file by its full UNC path; DeleteRemoteFiles is the only caller and has
            // already set up impersonation.
            const String LOG_SOURCE = "AnchorUSComponent:DeleteRemoteFile()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Deletion of the Remote File");

            // A missing file is not an error, and the method returns Success unchanged.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (ArgumentException error)
                {
                    // Each expected exception type becomes ErrorDeletingRemoteFile with a message
                    // naming the path; exception types not listed here are not caught in this
                    // method.
                    result += new Result(AnchorUSResultCodes.ErrorDeletingRemoteFile,
                        SeverityLevel, "Argument exception occurred when tried to delete " + filePath + " in DeleteRemoteFile(). " + error.Message, error);
                }
                catch (DirectoryNotFoundException error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorDeletingRemoteFile,
                        SeverityLevel, "Directory not found exception occurred when tried to " + filePath + " in DeleteRemoteFile(). " + error.Message + ". ", error);
                }
                catch (IOException error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorDeletingRemoteFile,
                        SeverityLevel, "IO exception occurred when tried to " + filePath + " in DeleteRemoteFile(). " + error.Message + ". ", error);
                }
                catch (NotSupportedException error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorDeletingRemoteFile,
                        SeverityLevel, "Not supported exception occurred when tried to " + filePath + " in DeleteRemoteFile(). " + error.Message + ". ", error);
                }
                catch (UnauthorizedAccessException error)
                {
                    result += new Result(AnchorUSResultCodes.ErrorDeletingRemoteFile,
                        SeverityLevel, "Unauthorized access exception occurred when tried to " + filePath + " in DeleteRemoteFile(). " + error.Message + ". ", error);
                }
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Deletion of the Remote File");

            return result;
        }

        /// <summary>
        /// Used primarily by the validation data upload and clearing process - implementations of this can be simplified.
        /// Logs into the specified remote file path with the supplied network credentials to delete each file individually.
        /// </summary>
        /// <param name="remoteFilePaths">An array of file names to delete from the remote file path.</param>
        /// <returns>
        /// If the execution is successful then Success is returned otherwise a Result object is returned containing the
        /// error code, error message, and severity level of the error that occurred.
        /// </returns>
        private Result DeleteRemoteFiles(params String[] remoteFilePaths)
        {
            // Logs on and impersonates once, then deletes each named file on the remote share
            // before a batch writes new input.
            const String LOG_SOURCE = "AnchorUSComponent:DeleteRemoteFiles()";

            Result result = Result.Success;

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Started Deletion of the Remote Files");

            String filePath = NullDefault.StringDefault;
            IntPtr token = IntPtr.Zero;

            if (LogonUser(_remoteUserName, _remoteDomain, _remotePassword, LOGON_TYPE_INTERACTIVE, LOGON_TYPE_PROVIDER_DEFAULT, ref token))
            {
                WindowsIdentity identity = new WindowsIdentity(token);
                WindowsImpersonationContext context = identity.Impersonate();
                // Blank entries are skipped, so callers may pass configured paths that are empty.
                String filePathParam = String.Empty;

                for (int i = 0; i < remoteFilePaths.Length; i++)
                {
                    filePathParam = remoteFilePaths[i];

                    if (!String.IsNullOrWhiteSpace(filePathParam))
                    {
                        // Same \\host prefix rule as the reader and writer paths, so each
                        // configured path must begin with a separator.
                        filePath = @"\\" + _host + filePathParam;

                        // The outcome of each deletion is combined into result, and one failed
                        // file does not stop the attempt on the rest.
                        result += DeleteRemoteFile(filePath);
                    }
                }

                // Impersonation ends only after every deletion; the token handle is then closed
                // and the identity disposed.
                context.Undo();

                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                }

                identity.Dispose();
            }
            else
            {
                return new Result(AnchorUSResultCodes.FAILEDBatchProcessLogon, SeverityLevel,
                    "System failed to connect to the Server with provided credentials");
            }

            ServerApplication.LogEntry(LOG_SOURCE, ResultSeverity.Information, 0, "Finished Deletion of the Remote Files");

            return result;
        }
    }
}
