/*
 * Builds and shows a fixed-size modal Windows Forms dialog that collects the Sage installation
 * location, a security key, a Sage user name and a password, then packs them into a ModalResult.
 * The installation box is pre-filled from the caller's value. The result's Success flag tells the
 * caller whether the fields were read: they are copied only when the dialog returns OK, so callers
 * must check Success before using them.
 */
using System;
using System.Windows.Forms;

namespace Bralario.Connect.OnPremise
{
    public static class UI
    {    
        public static ModalResult ShowDialog(string sageInstallationLocation)
        {
            Form prompt = new Form()
            {
                Width = 500,
                Height = 430,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = "Sage Configuration",
                StartPosition = FormStartPosition.CenterScreen
            };
            Label textLabelInstallation = new Label() { Left = 50, Top=20, Text="Insert Sage installation location:", Width = 400 };
            TextBox textBoxInstallation = new TextBox() { Left = 50, Top = 50, Width = 400 };
            // Pre-filling means an untouched box returns the caller's own location unchanged.
            textBoxInstallation.Text = sageInstallationLocation;
            Label textLabelSecurityKey = new Label() { Left = 50, Top = 100, Text = "Insert Security key from Synergy cloud:", Width = 400 };
            TextBox textBoxSecurityKey = new TextBox() { Left = 50, Top = 130, Width = 400 };

            Label textLabelSageUser = new Label() { Left = 50, Top = 180, Text = "Insert a sage user name (dedicated to Synergy):", Width = 400 };
            TextBox textBoxSageUser = new TextBox() { Left = 50, Top = 210, Width = 400 };

            Label textLabelSagePassword = new Label() { Left = 50, Top = 260, Text = "Insert sage password", Width = 400 };
            TextBox textBoxSagePassword = new TextBox() { Left = 50, Top = 290, Width = 400 };
            // Only the on-screen display is masked; Text still holds the typed password in plain
            // form.
            textBoxSagePassword.PasswordChar = '*';

            // The button's DialogResult makes the modal form close with OK when it is clicked; the
            // Click handler below also closes the form.
            Button confirmation = new Button() { Text = "Ok", Left=350, Width=100, Top=330, DialogResult = DialogResult.OK };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBoxInstallation);
            prompt.Controls.Add(textLabelInstallation);
            prompt.Controls.Add(textBoxSecurityKey);
            prompt.Controls.Add(textLabelSecurityKey);
            prompt.Controls.Add(textBoxSageUser);
            prompt.Controls.Add(textLabelSageUser);
            prompt.Controls.Add(textBoxSagePassword);
            prompt.Controls.Add(textLabelSagePassword);
            prompt.Controls.Add(confirmation);
            // Pressing Enter anywhere in the form triggers the Ok button, so it also yields an OK
            // result.
            prompt.AcceptButton = confirmation;

            ModalResult result = new ModalResult();
            // Blocks until the form closes; closing through the title bar returns Cancel rather
            // than OK, so the fields are not read.
            DialogResult dialogResult = prompt.ShowDialog();
            // Success starts false, so any non-OK close returns a result whose other properties
            // were never assigned here.
            result.Success = false;
            if (dialogResult == DialogResult.OK)
            {
                result.Guid = textBoxSecurityKey.Text;
                result.UserName = textBoxSageUser.Text;
                result.Password = textBoxSagePassword.Text;
                result.SageInstallationLocation = textBoxInstallation.Text;
                result.Success = true;
            }
            return result;

        }
    }
}
