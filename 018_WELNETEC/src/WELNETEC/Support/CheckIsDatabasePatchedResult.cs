/*
 * Holds a version, a patch level and an error message. The constructor sets all three once, and
 * the get-only properties return them unchanged afterwards.
 */
namespace WELNETEC.Support
{
    public class CheckIsDatabasePatchedResult
    {
        public CheckIsDatabasePatchedResult(string version, string patchLevel, string errorMessage)
        {
            this.ErrorMessage = errorMessage;
            this.PatchLevel = patchLevel;
            this.Version = version;
        }

        public string Version
        {
            get;
        }

        public string PatchLevel
        {
            get;
        }

        public string ErrorMessage
        {
            get;
        }
    }
}
