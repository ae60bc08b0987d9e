using System;
using System.IO;
using System.Reflection;

namespace Solrovia.Unison.Driver.Core.Shell
{
    /// <summary>
    /// Reads assembly-level attributes from the given assembly; each getter returns an empty string
    /// when its attribute is absent, except the title and version.
    /// </summary>
    public static class AssemblyAttributeExtensions
    {
        public static string AssemblyVersion(this Assembly exe)
        {
            return exe.GetName().Version.ToString();
        }

        /// <summary>
        /// Falls back to the file name of the assembly's code base when no title attribute exists
        /// or its title is empty.
        /// </summary>
        public static string AssemblyTitle(this Assembly exe)
        {
            var attributes = exe.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (attributes.Length > 0)
            {
                var titleAttribute = (AssemblyTitleAttribute)attributes[0];
                if (titleAttribute.Title != "")
                {
                    return titleAttribute.Title;
                }
            }

            return Path.GetFileNameWithoutExtension(exe.CodeBase);
        }

        public static string AssemblyDescription(this Assembly exe)
        {
            var attributes = exe.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return ((AssemblyDescriptionAttribute)attributes[0]).Description;
        }

        public static string AssemblyProduct(this Assembly exe)
        {
            var attributes = exe.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return ((AssemblyProductAttribute)attributes[0]).Product;
        }

        public static string AssemblyCopyright(this Assembly exe)
        {
            var attributes = exe.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        public static string AssemblyCompany(this Assembly exe)
        {
            var attributes = exe.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return ((AssemblyCompanyAttribute)attributes[0]).Company;
        }
    }
}
