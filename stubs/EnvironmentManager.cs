// Stand-in for the player's environment manager: the version and folder of the running player,
// here those of the stand-in player's own assembly.
using System;
using System.Globalization;
using System.IO;

namespace torneTec.Veos.Libraries.EnvironmentManager
{
    public class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        public ApplicationInformation ApplicationInformation { get; } = new ApplicationInformation();

        public ApplicationEnvironment ApplicationEnvironment { get; } = new ApplicationEnvironment();
    }

    public class ApplicationInformation
    {
        /// <summary>
        /// Major and minor version of the player as a number, 3.0 for version 3.0.
        /// </summary>
        public double ApplicationVersionAsDouble
        {
            get
            {
                Version version = typeof(EnvironmentManager).Assembly.GetName().Version;
                return double.Parse(version.Major + "." + version.Minor, CultureInfo.InvariantCulture);
            }
        }
    }

    public class ApplicationEnvironment
    {
        public string ApplicationRootDirectory
        {
            get { return Path.GetDirectoryName(typeof(EnvironmentManager).Assembly.Location); }
        }
    }
}
