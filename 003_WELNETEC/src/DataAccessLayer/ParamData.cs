/*
 * Plain data holder: an integer DescID, a string Value starting null and an IsDefault flag
 * starting false.
 */
namespace WELNETEC.DataAccessLayer
{
    public class ParamData
    {
        public int DescID { get; set; }
        public string Value { get; set; } = null;
        public bool IsDefault { get; set; } = false;
    }
}
