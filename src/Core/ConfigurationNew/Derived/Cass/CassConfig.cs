using System;
using System.Configuration;

namespace Welririx.Core.ConfigurationNew.Derived.Cass
{
    /// <summary>
    /// The CASS settings section: the address validation and presort settings.
    /// </summary>
    public class CassConfig : ConfigurationSection
    {
        /// <summary>
        /// Gets the settings of the section.
        /// </summary>
        public CassConfig Config
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the settings of the Anchor Software addressing server.
        /// </summary>
        [ConfigurationProperty("Anchor", IsRequired = true)]
        public AnchorConfigElement Anchor
        {
            get
            {
                return (AnchorConfigElement)this["Anchor"];
            }
        }
    }

    /// <summary>
    /// The settings of the Anchor Software addressing server: its AddressPro web service, and the files and batch jobs of its CASS and presort runs.
    /// The file paths are those on the server's share, below \\Host.
    /// </summary>
    public class AnchorConfigElement : ConfigurationElement
    {
        /// <summary>
        /// Gets the URL of the AddressPro web service.
        /// </summary>
        [ConfigurationProperty("AddressProURL", IsRequired = true)]
        public String AddressProURL
        {
            get { return (String)this["AddressProURL"]; }
        }

        /// <summary>
        /// Gets the name of the Anchor server.
        /// </summary>
        [ConfigurationProperty("Host", IsRequired = true)]
        public String Host
        {
            get { return (String)this["Host"]; }
        }

        /// <summary>
        /// Gets the number of records sent to the server in one batch; 0 sends them all at once.
        /// </summary>
        [ConfigurationProperty("RecordBlockCount", DefaultValue = 0)]
        public int RecordBlockCount
        {
            get { return (int)this["RecordBlockCount"]; }
        }

        /// <summary>
        /// Gets the path of the CASS input file.
        /// </summary>
        [ConfigurationProperty("InputFilePath")]
        public String InputFilePath
        {
            get { return (String)this["InputFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the CASS output file.
        /// </summary>
        [ConfigurationProperty("OutputFilePath")]
        public String OutputFilePath
        {
            get { return (String)this["OutputFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the CASS file of undeliverable addresses.
        /// </summary>
        [ConfigurationProperty("OutputUndeliverableFilePath")]
        public String OutputUndeliverableFilePath
        {
            get { return (String)this["OutputUndeliverableFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the CASS file of records in error.
        /// </summary>
        [ConfigurationProperty("OutputErrorFilePath")]
        public String OutputErrorFilePath
        {
            get { return (String)this["OutputErrorFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the batch file that runs the CASS job.
        /// </summary>
        [ConfigurationProperty("AddressValidationBatchFilePath")]
        public String AddressValidationBatchFilePath
        {
            get { return (String)this["AddressValidationBatchFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the presort input file.
        /// </summary>
        [ConfigurationProperty("PresortInputFilePath")]
        public String PresortInputFilePath
        {
            get { return (String)this["PresortInputFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the presort output file.
        /// </summary>
        [ConfigurationProperty("PresortOutputFilePath")]
        public String PresortOutputFilePath
        {
            get { return (String)this["PresortOutputFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the presort file of non-qualified records.
        /// </summary>
        [ConfigurationProperty("PresortNonQualifiedOutputFilePath")]
        public String PresortNonQualifiedOutputFilePath
        {
            get { return (String)this["PresortNonQualifiedOutputFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the presort file of invalid records.
        /// </summary>
        [ConfigurationProperty("PresortInvalidOutputFilePath")]
        public String PresortInvalidOutputFilePath
        {
            get { return (String)this["PresortInvalidOutputFilePath"]; }
        }

        /// <summary>
        /// Gets the path of the batch file that runs the presort job.
        /// </summary>
        [ConfigurationProperty("PresortBatchFilePath")]
        public String PresortBatchFilePath
        {
            get { return (String)this["PresortBatchFilePath"]; }
        }

        /// <summary>
        /// Gets whether the server supports move updates.
        /// </summary>
        [ConfigurationProperty("SupportsMoveUpdates", DefaultValue = false)]
        public bool SupportsMoveUpdates
        {
            get { return (bool)this["SupportsMoveUpdates"]; }
        }

        /// <summary>
        /// Gets the comma separated AddressPro return codes that mean a valid address.
        /// </summary>
        [ConfigurationProperty("ValidReturnCodes")]
        public String ValidReturnCodes
        {
            get { return (String)this["ValidReturnCodes"]; }
        }

        /// <summary>
        /// Gets the AddressPro DPVA values that mean a valid address; empty accepts any.
        /// </summary>
        [ConfigurationProperty("ValidDPVAValues")]
        public String ValidDPVAValues
        {
            get { return (String)this["ValidDPVAValues"]; }
        }

        /// <summary>
        /// Gets the options handed to PAExec.
        /// </summary>
        [ConfigurationProperty("PAExecArgs")]
        public String PAExecArgs
        {
            get { return (String)this["PAExecArgs"]; }
        }

        /// <summary>
        /// Gets whether presort runs in debug mode, in which it runs nothing and returns DebugModeResultCode.
        /// </summary>
        [ConfigurationProperty("DebugMode", DefaultValue = false)]
        public bool DebugMode
        {
            get { return (bool)this["DebugMode"]; }
        }

        /// <summary>
        /// Gets the result code that presort returns in debug mode.
        /// </summary>
        [ConfigurationProperty("DebugModeResultCode", DefaultValue = 5)]
        public int DebugModeResultCode
        {
            get { return (int)this["DebugModeResultCode"]; }
        }
    }
}
