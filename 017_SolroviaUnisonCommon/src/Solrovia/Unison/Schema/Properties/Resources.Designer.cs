namespace Solrovia.Unison.Schema.Properties
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings and images.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Solrovia.Unison.Schema.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static String AccessSchedule
        {
            get { return ResourceManager.GetString("AccessSchedule", resourceCulture); }
        }

        public static String Area
        {
            get { return ResourceManager.GetString("Area", resourceCulture); }
        }

        public static String BulkUpdateProperties
        {
            get { return ResourceManager.GetString("BulkUpdateProperties", resourceCulture); }
        }

        public static String CardReader
        {
            get { return ResourceManager.GetString("CardReader", resourceCulture); }
        }

        public static String Door
        {
            get { return ResourceManager.GetString("Door", resourceCulture); }
        }

        public static String ErrorDPMDeveloperLicenseExpired
        {
            get { return ResourceManager.GetString("ErrorDPMDeveloperLicenseExpired", resourceCulture); }
        }

        public static Bitmap ImageArea
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageArea", resourceCulture); }
        }

        public static Bitmap ImageDefaultCommand
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageDefaultCommand", resourceCulture); }
        }

        public static Bitmap ImageDefaultEvent
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageDefaultEvent", resourceCulture); }
        }

        public static Bitmap ImageDefaultNode
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageDefaultNode", resourceCulture); }
        }

        public static Bitmap ImageDefaultSchedule
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageDefaultSchedule", resourceCulture); }
        }

        public static Bitmap ImageDoor
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageDoor", resourceCulture); }
        }

        public static Bitmap ImageFolder
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageFolder", resourceCulture); }
        }

        public static Bitmap ImageInput
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageInput", resourceCulture); }
        }

        public static Bitmap ImageOutput
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageOutput", resourceCulture); }
        }

        public static Bitmap ImageReader
        {
            get { return (Bitmap)ResourceManager.GetObject("ImageReader", resourceCulture); }
        }

        public static String Input
        {
            get { return ResourceManager.GetString("Input", resourceCulture); }
        }

        public static String Output
        {
            get { return ResourceManager.GetString("Output", resourceCulture); }
        }

        public static String SimpleDriverSchemaBuilder_Build_Simple_Macro
        {
            get { return ResourceManager.GetString("SimpleDriverSchemaBuilder_Build_Simple_Macro", resourceCulture); }
        }

        public static String SimpleMacro
        {
            get { return ResourceManager.GetString("SimpleMacro", resourceCulture); }
        }
    }
}
