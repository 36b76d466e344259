/*
 * Reads a five-part version (Major, Minor, Patch, Build, Critical) from an XML file.
 * GetLocalVersionPath builds a path in the application's startup folder of the kind
 * GetPPversionLocal takes. When the name is empty, the file is absent, a node is missing or a
 * value isn't a number, the reader uses the running assembly's version instead, so callers always
 * get numbers.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;


namespace PSoC_Programmer
{
    [ComVisible(false)]
    static class WebUpdate
    {
        public static string GetLocalVersionPath()
        {
            string path = Application.StartupPath;

            // The version file is looked for beside the executable.
            string fileName = path + "\\pp_version.xml";

            return fileName;
        }

        public static int GetPPversionLocal(string fileName, out int Major, out int Minor, out int Patch, out int Build, out int Critical)
        {
            const string pathMajor = "/PSoCProgrammer/Version/Major";
            const string pathMinor = "/PSoCProgrammer/Version/Minor";
            const string pathPatch = "/PSoCProgrammer/Version/Patch";
            const string pathBuild = "/PSoCProgrammer/Version/Build";
            const string pathCritical = "/PSoCProgrammer/Version/Critical";

            // Every output starts at zero, since out parameters must be set on each path.
            Major = Minor = Patch = Build = Critical = 0;

            bool valid = false;


            if (!String.IsNullOrEmpty(fileName))
            {
                if (System.IO.File.Exists(fileName))
                {
                    XmlDocument document = new XmlDocument();
                    // A null resolver keeps Load from fetching any external resources the file
                    // refers to.
                    document.XmlResolver = null;

                    try
                    {
                        document.Load(fileName);

                        // A missing node leaves node null and reading InnerText throws, as does a
                        // non-numeric value in Convert.ToInt32; the catch leaves valid false, and
                        // the fallback below overwrites any outputs already set.
                        XmlNode node = document.SelectSingleNode(pathMajor);
                        string valMajor = node.InnerText;

                        node = document.SelectSingleNode(pathMinor);
                        string valMinor = node.InnerText;

                        node = document.SelectSingleNode(pathPatch);
                        string valPatch = node.InnerText;

                        node = document.SelectSingleNode(pathBuild);
                        string valBuild = node.InnerText;

                        node = document.SelectSingleNode(pathCritical);
                        string valCritical = node.InnerText;

                        Major = Convert.ToInt32(valMajor);
                        Minor = Convert.ToInt32(valMinor);
                        Patch = Convert.ToInt32(valPatch);
                        Build = Convert.ToInt32(valBuild);
                        Critical = Convert.ToInt32(valCritical);

                        valid = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (!valid)
            {
                // The assembly's four parts map as a.b.c.d to Major a, Minor b, Patch c and Build
                // d, with Critical 0.
                Version myVersion = Assembly.GetExecutingAssembly().GetName().Version;
                Major = myVersion.Major;
                Minor = myVersion.Minor;
                Patch = myVersion.Build;
                Build = myVersion.Revision;
                Critical = 0;
            }

            // Returns 0 on every path, so the result can't tell file values from the fallback.
            return 0;
        }
    }
}
