namespace WELNETEC.Support.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings and images.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("WELNETEC.Support.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string Benchmark_CPU => ResourceManager.GetString("Benchmark_CPU", Culture);
        internal static string Benchmark_CPU_Desc => ResourceManager.GetString("Benchmark_CPU_Desc", Culture);
        internal static string Benchmark_Delete => ResourceManager.GetString("Benchmark_Delete", Culture);
        internal static string Benchmark_Delete_Desc => ResourceManager.GetString("Benchmark_Delete_Desc", Culture);
        internal static string Benchmark_Insert => ResourceManager.GetString("Benchmark_Insert", Culture);
        internal static string Benchmark_Insert_Desc => ResourceManager.GetString("Benchmark_Insert_Desc", Culture);
        internal static string Benchmark_Network => ResourceManager.GetString("Benchmark_Network", Culture);
        internal static string Benchmark_Network_Desc => ResourceManager.GetString("Benchmark_Network_Desc", Culture);
        internal static string Benchmark_Select => ResourceManager.GetString("Benchmark_Select", Culture);
        internal static string Benchmark_Select_Desc => ResourceManager.GetString("Benchmark_Select_Desc", Culture);
        internal static string Benchmark_Update => ResourceManager.GetString("Benchmark_Update", Culture);
        internal static string Benchmark_Update_Desc => ResourceManager.GetString("Benchmark_Update_Desc", Culture);
        /// <summary>Creates the benchmark table named {0}.</summary>
        internal static string Benchmarking_sql => ResourceManager.GetString("Benchmarking_sql", Culture);
        internal static Bitmap GalleFen_Logo_183x63 => (Bitmap)ResourceManager.GetObject("GalleFen_Logo_183x63", Culture);
        internal static string Invalid_Localhost_Connection_String => ResourceManager.GetString("Invalid_Localhost_Connection_String", Culture);
    }
}
