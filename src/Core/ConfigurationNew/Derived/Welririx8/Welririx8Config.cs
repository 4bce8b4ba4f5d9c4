using System;
using System.Configuration;

namespace Welririx.Core.ConfigurationNew.Derived.Welririx8
{
    /// <summary>
    /// The WELRIRIX8 settings section: the system settings of the application.
    /// </summary>
    public class Welririx8Config : ConfigurationSection
    {
        /// <summary>
        /// Gets the settings of the section.
        /// </summary>
        public Welririx8Config Config
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the credentials used to reach other servers on the network.
        /// </summary>
        [ConfigurationProperty("NetworkAccess", IsRequired = true)]
        public NetworkAccessConfigElement NetworkAccess
        {
            get
            {
                return (NetworkAccessConfigElement)this["NetworkAccess"];
            }
        }
    }

    /// <summary>
    /// The credentials used to reach other servers on the network.
    /// </summary>
    public class NetworkAccessConfigElement : ConfigurationElement
    {
        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        [ConfigurationProperty("User")]
        public String User
        {
            get { return (String)this["User"]; }
        }

        /// <summary>
        /// Gets the domain of the user.
        /// </summary>
        [ConfigurationProperty("Domain")]
        public String Domain
        {
            get { return (String)this["Domain"]; }
        }

        /// <summary>
        /// Gets the user's password, encrypted.
        /// </summary>
        [ConfigurationProperty("Password")]
        public String Password
        {
            get { return (String)this["Password"]; }
        }
    }
}
