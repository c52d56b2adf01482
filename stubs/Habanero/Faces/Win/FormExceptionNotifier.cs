// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Windows.Forms;
using Habanero.Base;

namespace Habanero.Faces.Win
{
    /// <summary>Shows an error to the user in a message box.</summary>
    public class FormExceptionNotifier : IExceptionNotifier
    {
        public void Notify(Exception ex, string furtherMessage, string title)
        {
            var message = string.IsNullOrEmpty(furtherMessage) ? ex.Message : furtherMessage + Environment.NewLine + ex.Message;
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
