/*
 * Declares an internal class holding only an empty designer InitializeComponent method.
 */
namespace SSMS.PPage;

internal class SolroviaControllerPPage
{
    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
    }
    #endregion
}
