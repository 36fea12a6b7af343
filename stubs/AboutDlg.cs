// Stand-in for the maker's about box: shows the title, version and icon it is given, with an OK button.
using System.Drawing;
using System.Windows.Forms;

namespace Aldato
{
    public class AboutDlg : Form
    {
        public AboutDlg(string title, string version, Icon icon)
        {
            PictureBox picture = new PictureBox();
            picture.Image = icon.ToBitmap();
            picture.Location = new Point(12, 12);
            picture.Size = new Size(32, 32);
            Label text = new Label();
            text.Text = title + "\n" + version;
            text.Location = new Point(56, 12);
            text.Size = new Size(220, 40);
            Button okBtn = new Button();
            okBtn.Text = "OK";
            okBtn.DialogResult = DialogResult.OK;
            okBtn.Location = new Point(104, 64);
            Controls.AddRange(new Control[] { picture, text, okBtn });
            AcceptButton = okBtn;
            ClientSize = new Size(284, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About " + title;
        }
    }
}
