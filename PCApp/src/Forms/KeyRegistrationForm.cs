/*
 * Builds, in code, a small fixed-size modal dialog in which the user picks the encryption key file
 * for one adapter. The path box starts with the adapter's stored keyFilePath, Browse fills it from
 * a file dialog, and OK closes the dialog with DialogResult.OK only when the box is not empty. The
 * caller reads the chosen path with GetKeyPath after ShowDialog returns OK. The form itself never
 * writes the path back to the adapter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PCApp.Forms
{
    /// <summary>
    /// 鍵ファイル登録画面
    /// </summary>
    public class KeyRegistrationForm : Form
    {
        /// <summary>
        /// This is the only control kept as a field, because GetKeyPath reads it after the dialog
        /// has closed.
        /// </summary>
        private TextBox keyPathTextBox;

        public KeyRegistrationForm(IpAdapterListItem ipAdapterListItem)
        {
            this.Text = "Key file";
            this.ClientSize = new Size(420, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            Label keyPathLabel = new Label();
            keyPathLabel.Text = "Encryption key file (certificate) of the adapter:";
            keyPathLabel.SetBounds(10, 10, 400, 20);
            keyPathTextBox = new TextBox();
            keyPathTextBox.Name = "keyPathTextBox";
            // The box is prefilled from the adapter, but no reference to the adapter is kept, so
            // edits here reach it only through the caller.
            keyPathTextBox.Text = ipAdapterListItem.keyFilePath;
            keyPathTextBox.SetBounds(10, 35, 310, 23);
            Button browseButton = new Button();
            browseButton.Text = "Browse...";
            browseButton.SetBounds(330, 34, 80, 25);
            browseButton.Click += new EventHandler(browseButton_Click);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.SetBounds(240, 75, 80, 25);
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(330, 75, 80, 25);
            // Setting DialogResult on the button makes a click close the modal dialog with Cancel,
            // without any handler.
            cancelButton.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { keyPathLabel, keyPathTextBox, browseButton, okButton, cancelButton });
            // Enter runs the OK handler and Escape acts as Cancel.
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }

        /// <summary>
        /// 選択された鍵ファイルのパス
        /// </summary>
        public string GetKeyPath()
        {
            return keyPathTextBox.Text;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The file dialog opens on the current text, so an existing path is preselected.
                dialog.FileName = keyPathTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    keyPathTextBox.Text = dialog.FileName;
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Only a zero-length path is refused; after the error message the dialog stays open
            // for another try.
            if (keyPathTextBox.Text.Length == 0)
            {
                ErrMsg.ShowErrMessage(this, ErrorCode.KeyRegistErr);
                return;
            }
            // Assigning DialogResult on a modal form closes it, so ShowDialog returns OK to the
            // caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
