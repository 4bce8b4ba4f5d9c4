using Welririx.Core.ConfigurationNew.Derived.Welririx8;
using Infor.Security.Cryptography;
using System;
using System.Configuration;

namespace Welririx.Core
{
    /// <summary>
    /// The services of the running server application: its settings, its log and the folder it runs in.
    /// </summary>
    public static class ServerApplication
    {
        /// <summary>
        /// Gets the folder the server application runs in, its working folder.
        /// </summary>
        public static String Path
        {
            get
            {
                return Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Gets whether entries of the given severity are written to the log, whose lowest severity is the LogSeverity setting (Warning where it is not set).
        /// </summary>
        /// <param name="severity">The severity of the entry.</param>
        /// <returns>True when entries of that severity are logged.</returns>
        public static bool IsLogging(ResultSeverity severity)
        {
            ResultSeverity lowest;

            if (!Enum.TryParse(ConfigurationManager.AppSettings["LogSeverity"], out lowest))
            {
                lowest = ResultSeverity.Warning;
            }

            return severity >= lowest;
        }

        /// <summary>
        /// Writes an entry to the log, on standard error, when its severity is logged.
        /// </summary>
        /// <param name="source">The place in the code that writes the entry.</param>
        /// <param name="severity">The severity of the entry.</param>
        /// <param name="code">The code of the entry.</param>
        /// <param name="message">The text of the entry.</param>
        public static void LogEntry(String source, ResultSeverity severity, long code, String message)
        {
            if (IsLogging(severity))
            {
                Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2} [{3}] {4}", DateTime.Now, severity, source, code, message);
            }
        }

        /// <summary>
        /// Gives the settings sections of the application configuration file.
        /// </summary>
        public static class ConfigContext
        {
            /// <summary>
            /// Gets the settings section of the given name.
            /// </summary>
            /// <param name="name">The name of the section, such as CASS or WELRIRIX8.</param>
            /// <returns>The settings object of the section, or null when there is none.</returns>
            public static object GetConfig(String name)
            {
                return ConfigurationManager.GetSection(name);
            }
        }

        /// <summary>
        /// Gives the system settings of the application: the network access credentials of the WELRIRIX8 settings.
        /// </summary>
        public static class SysConfig
        {
            private static NetworkAccessConfigElement NetworkAccess
            {
                get
                {
                    return ((Welririx8Config)ConfigContext.GetConfig("WELRIRIX8")).Config.NetworkAccess;
                }
            }

            /// <summary>
            /// Gets the domain of the network access user.
            /// </summary>
            public static String NetworkAccessDomain
            {
                get
                {
                    return NetworkAccess.Domain;
                }
            }

            /// <summary>
            /// Gets the name of the network access user.
            /// </summary>
            public static String NetworkAccessUser
            {
                get
                {
                    return NetworkAccess.User;
                }
            }

            /// <summary>
            /// Gets the decrypted password of the network access user.
            /// </summary>
            public static String NetworkAccessPassword
            {
                get
                {
                    String encryptedPassword = NetworkAccess.Password;

                    return String.IsNullOrWhiteSpace(encryptedPassword) ? String.Empty : new EncryptionManager<IEncryptionAlgorithm>().Decrypt(encryptedPassword);
                }
            }
        }
    }
}
