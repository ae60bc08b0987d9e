// Stand-in for the Unison client program's client service (WELNETEC.CommonResources.Interfaces):
// the main database and the message boxes that the property pages reach through it.
using System.Windows.Forms;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.CommonResources.Interfaces
{
    public interface IClientService
    {
        WELNETEC4Main MainDB { get; }

        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

        void ShowWarning(string text, string caption);
    }

    /// <summary>The client's service: the main database by its connection string, and WinForms message boxes.</summary>
    public class ClientService : IClientService
    {
        private readonly string _mainConnectionString;
        private WELNETEC4Main _mainDB;

        public ClientService(string mainConnectionString)
        {
            _mainConnectionString = mainConnectionString;
        }

        public WELNETEC4Main MainDB => _mainDB ?? (_mainDB = WELNETEC4Main.NewMainContext(_mainConnectionString, "Unison Client", false));

        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            => MessageBox.Show(text, caption, buttons, icon, defaultButton);

        public void ShowWarning(string text, string caption)
            => MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
