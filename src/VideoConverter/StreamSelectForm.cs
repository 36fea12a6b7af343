/*
 * Lets the user pick one video and one audio stream of a source file and records the picks in a
 * native FormatInfo. The constructor walks null-terminated native arrays of video and audio stream
 * pointers, lists each stream's index with its language, selects the first entry of each box, and
 * sets the static needToShow when either box holds more than one entry. OKBtn_Click maps the
 * selected positions back to the same arrays, so they and the FormatInfo must stay valid until the
 * form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace VideoConverter
{
    public partial class StreamSelectForm : Form
    {
	private unsafe FormatInfo* m_formatInfo;

	private unsafe AVStream** m_videoStreams;

	private unsafe AVStream** m_audioStreams;

	private unsafe AVStream** m_subtitleStreams;

        	private Label label4;

	private Label label3;

	private ComboBox audioCbx;

	private ComboBox videoCbx;

	private Label label2;

	private Label label1;

	private Button OKBtn;

	private Container components;

	/// <summary>
	/// Static, so it reflects the most recently built form; each constructor resets it to false
	/// first.
	/// </summary>
	public static bool needToShow;

    unsafe public StreamSelectForm(AVStream** vStream, AVStream** aStream, AVStream** sStream, FormatInfo* formatInfo)
		{
			int i;
			AVStream* pAV;
			AVStream* stream;
			string audioSuffix;
			string str = null;
			bool constructorSucceeded = false;
			// checked makes the i++ index arithmetic throw on overflow rather than wrap.
			checked
			{
				try
				{
					this.InitializeComponent();
					StreamSelectForm.needToShow = false;
					this.m_videoStreams = vStream;
					this.m_audioStreams = aStream;
					this.m_subtitleStreams = sStream;
					i = 0;
					// Each array ends at its first null pointer, so box item i matches vStream[i],
					// which OKBtn_Click relies on.
					while (true)
					{
						pAV = vStream[i];
						if (pAV == null)
						{
							break;
						}
						str = Utils.toManagedString(pAV->language);
						string videoSuffix;
						if (str.Length != 0)
						{
							videoSuffix = " - " + str;
						}
						else
						{
							videoSuffix = "";
						}
						// Items read as the stream index plus " - " and the language when one is
						// set, e.g. "1 - eng", or just "1".
						this.videoCbx.Items.Add(Convert.ToString(pAV->index) + videoSuffix);
						i++;
					}
					i = 0;
					while (true)
					{
						stream = aStream[i];
						if (stream == null)
						{
							break;
						}
						str = Utils.toManagedString(stream->language);
						if (str.Length != 0)
						{
							audioSuffix = " - " + str;
						}
						else
						{
							audioSuffix = "";
						}
						this.audioCbx.Items.Add(Convert.ToString(stream->index) + audioSuffix);
						i++;
					}
					if (this.videoCbx.Items.Count > 0)
					{
						this.videoCbx.SelectedIndex = 0;
					}
					if (this.audioCbx.Items.Count > 0)
					{
						this.audioCbx.SelectedIndex = 0;
					}
					this.m_formatInfo = formatInfo;
					if (this.videoCbx.Items.Count > 1 || this.audioCbx.Items.Count > 1)
					{
						StreamSelectForm.needToShow = true;
					}
					// new string(char*) reads name up to its first null character; the title is
					// the file name taken from it.
					this.Text = Utils.getFileName(new string(formatInfo->name));
					constructorSucceeded = true;
				}
				finally
				{
					if (!constructorSucceeded)
					{
						base.Dispose(true);
					}
				}
			}
		}

		/// <summary>
		/// Stores the streams chosen in the boxes, by stream index, in the FormatInfo given; a box
		/// with no streams stores -1.
		/// </summary>
		private unsafe void OKBtn_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 only for an empty box, since the constructor selects item 0
			// whenever a box has items.
			this.m_formatInfo->videoStream = this.videoCbx.SelectedIndex < 0 ? -1 : this.m_videoStreams[this.videoCbx.SelectedIndex]->index;
			this.m_formatInfo->audioStream = this.audioCbx.SelectedIndex < 0 ? -1 : this.m_audioStreams[this.audioCbx.SelectedIndex]->index;
			base.Close();
		}

		private void InitializeComponent()
		{
			this.label4 = new Label();
			this.label3 = new Label();
			this.audioCbx = new ComboBox();
			this.videoCbx = new ComboBox();
			this.label2 = new Label();
			this.label1 = new Label();
			this.OKBtn = new Button();
			base.SuspendLayout();
			this.label4.AutoSize = true;
			this.label4.Location = new Point(12, 30);
			this.label4.Name = "label4";
			this.label4.Size = new Size(240, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "Select streams you want to include into target file.";
			this.label3.AutoSize = true;
			this.label3.Location = new Point(12, 8);
			this.label3.Name = "label3";
			this.label3.Size = new Size(263, 13);
			this.label3.TabIndex = 12;
			this.label3.Text = "Source file contains several streams of  the same type.";
			this.audioCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.audioCbx.FormattingEnabled = true;
			this.audioCbx.Location = new Point(97, 89);
			this.audioCbx.Name = "audioCbx";
			this.audioCbx.Size = new Size(79, 21);
			this.audioCbx.TabIndex = 11;
			this.videoCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.videoCbx.FormattingEnabled = true;
			this.videoCbx.Location = new Point(96, 59);
			this.videoCbx.Name = "videoCbx";
			this.videoCbx.Size = new Size(80, 21);
			this.videoCbx.TabIndex = 10;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(13, 97);
			this.label2.Name = "label2";
			this.label2.Size = new Size(78, 13);
			this.label2.TabIndex = 9;
			this.label2.Text = "Audio stream #";
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 67);
			this.label1.Name = "label1";
			this.label1.Size = new Size(78, 13);
			this.label1.TabIndex = 8;
			this.label1.Text = "Video stream #";
			this.OKBtn.Location = new Point(200, 90);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new Size(75, 20);
			this.OKBtn.TabIndex = 7;
			this.OKBtn.Text = "OK";
			this.OKBtn.UseVisualStyleBackColor = true;
			this.OKBtn.Click += new EventHandler(this.OKBtn_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(284, 121);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.audioCbx);
			base.Controls.Add(this.videoCbx);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.OKBtn);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "StreamSelectForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select streams ";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
					base.Dispose(true);
                }
            }
            else
            {
				base.Dispose(false);
            }
        }
    }
}
