/*
 * Shows and edits the output settings held in a native FormatInfo struct reached through a
 * pointer. The constructor builds the controls, then showParameters fills the codec lists from the
 * Utils.formats row for the struct's format and selects its current values, adding any value a
 * list lacks. On OK, okBtn_Click writes the chosen values back through the same pointer, so the
 * caller's struct changes in place and must stay valid while the form is open. For non-video
 * output the video group is disabled and OK zeroes the video fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace VideoConverter
{
	public partial class ParamForm : Form
	{
		public unsafe FormatInfo* m_formatInfo;
		
		private bool m_bIsVideo;
		
		private GroupBox groupBox1;
		
		private GroupBox groupBox2;
		
		private ComboBox vCodecCbx;
		
		private Label label3;
		
		private ComboBox vFramerateCbx;
		
		private Label label2;
		
		private ComboBox vBitrateCbx;
		
		private Label label1;
		
		private Label label4;
		
		private ComboBox aCodecCbx;
		
		private ComboBox aBitrateCbx;
		
		private Label label6;
		
		private Label label5;
		
		private ComboBox aSamplerateCbx;
		
		private Button okBtn;
		
		private Button cancelBtn;

		private Container components;

		unsafe public ParamForm(FormatInfo* formatInfo, bool bIsVideo)
		{
			// If any step throws, the finally disposes the half-built form before the exception
			// leaves the constructor.
			bool constructorSucceeded = false;
			try
			{
				InitializeComponent();
				m_formatInfo = formatInfo;
				m_bIsVideo = bIsVideo;
				showParameters(formatInfo);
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

		private void InitializeComponent()
		{
			this.groupBox1 = new GroupBox();
			this.label3 = new Label();
			this.vFramerateCbx = new ComboBox();
			this.label2 = new Label();
			this.vBitrateCbx = new ComboBox();
			this.label1 = new Label();
			this.vCodecCbx = new ComboBox();
			this.groupBox2 = new GroupBox();
			this.label6 = new Label();
			this.label5 = new Label();
			this.aSamplerateCbx = new ComboBox();
			this.aBitrateCbx = new ComboBox();
			this.label4 = new Label();
			this.aCodecCbx = new ComboBox();
			this.okBtn = new Button();
			this.cancelBtn = new Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			base.SuspendLayout();
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.vFramerateCbx);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.vBitrateCbx);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.vCodecCbx);
			this.groupBox1.Location = new Point(12, 11);
			this.groupBox1.Margin = new Padding(4, 4, 4, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new Padding(4, 4, 4, 4);
			this.groupBox1.Size = new Size(507, 78);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Video";
			this.label3.AutoSize = true;
			this.label3.Location = new Point(357, 20);
			this.label3.Margin = new Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(73, 17);
			this.label3.TabIndex = 5;
			this.label3.Text = "Framerate";
			this.vFramerateCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.vFramerateCbx.FormattingEnabled = true;
			this.vFramerateCbx.Items.AddRange(new object[]
			{
				"8",
				"10",
				"12",
				"15",
				"20",
				"23.976",
				"24",
				"25",
				"29.97",
				"30"
			});
			this.vFramerateCbx.Location = new Point(361, 39);
			this.vFramerateCbx.Margin = new Padding(4, 4, 4, 4);
			this.vFramerateCbx.Name = "vFramerateCbx";
			this.vFramerateCbx.Size = new Size(119, 24);
			this.vFramerateCbx.TabIndex = 4;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(167, 20);
			this.label2.Margin = new Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(49, 17);
			this.label2.TabIndex = 3;
			this.label2.Text = "Bitrate";
			this.vBitrateCbx.FormattingEnabled = true;
			this.vBitrateCbx.Items.AddRange(new object[]
			{
				"64000",
				"96000",
				"112000",
				"128000",
				"160000",
				"192000",
				"256000",
				"384000",
				"512000",
				"768000",
				"1024000",
				"2000000"
			});
			this.vBitrateCbx.Location = new Point(171, 39);
			this.vBitrateCbx.Margin = new Padding(4, 4, 4, 4);
			this.vBitrateCbx.Name = "vBitrateCbx";
			this.vBitrateCbx.Size = new Size(160, 24);
			this.vBitrateCbx.TabIndex = 2;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(21, 20);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(48, 17);
			this.label1.TabIndex = 1;
			this.label1.Text = "Codec";
			this.vCodecCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.vCodecCbx.FormattingEnabled = true;
			this.vCodecCbx.Location = new Point(25, 39);
			this.vCodecCbx.Margin = new Padding(4, 4, 4, 4);
			this.vCodecCbx.Name = "vCodecCbx";
			this.vCodecCbx.Size = new Size(119, 24);
			this.vCodecCbx.TabIndex = 0;
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.aSamplerateCbx);
			this.groupBox2.Controls.Add(this.aBitrateCbx);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.aCodecCbx);
			this.groupBox2.Location = new Point(12, 98);
			this.groupBox2.Margin = new Padding(4, 4, 4, 4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new Padding(4, 4, 4, 4);
			this.groupBox2.Size = new Size(507, 78);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Audio";
			this.label6.AutoSize = true;
			this.label6.Location = new Point(357, 20);
			this.label6.Margin = new Padding(4, 0, 4, 0);
			this.label6.Name = "label6";
			this.label6.Size = new Size(89, 17);
			this.label6.TabIndex = 5;
			this.label6.Text = "Sample Rate";
			this.label5.AutoSize = true;
			this.label5.Location = new Point(167, 20);
			this.label5.Margin = new Padding(4, 0, 4, 0);
			this.label5.Name = "label5";
			this.label5.Size = new Size(49, 17);
			this.label5.TabIndex = 4;
			this.label5.Text = "Bitrate";
			this.aSamplerateCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.aSamplerateCbx.FormattingEnabled = true;
			this.aSamplerateCbx.Items.AddRange(new object[]
			{
				"8000",
				"11025",
				"22050",
				"24000",
				"32000",
				"44100",
				"48000"
			});
			this.aSamplerateCbx.Location = new Point(361, 41);
			this.aSamplerateCbx.Margin = new Padding(4, 4, 4, 4);
			this.aSamplerateCbx.Name = "aSamplerateCbx";
			this.aSamplerateCbx.Size = new Size(119, 24);
			this.aSamplerateCbx.TabIndex = 3;
			this.aBitrateCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.aBitrateCbx.FormattingEnabled = true;
			this.aBitrateCbx.Items.AddRange(new object[]
			{
				"12000",
				"32000",
				"48000",
				"64000",
				"96000",
				"112000",
				"128000",
				"192000",
				"224000",
				"256000",
				"320000"
			});
			this.aBitrateCbx.Location = new Point(171, 39);
			this.aBitrateCbx.Margin = new Padding(4, 4, 4, 4);
			this.aBitrateCbx.Name = "aBitrateCbx";
			this.aBitrateCbx.Size = new Size(160, 24);
			this.aBitrateCbx.TabIndex = 2;
			this.label4.AutoSize = true;
			this.label4.Location = new Point(21, 20);
			this.label4.Margin = new Padding(4, 0, 4, 0);
			this.label4.Name = "label4";
			this.label4.Size = new Size(48, 17);
			this.label4.TabIndex = 1;
			this.label4.Text = "Codec";
			this.aCodecCbx.DropDownStyle = ComboBoxStyle.DropDownList;
			this.aCodecCbx.FormattingEnabled = true;
			this.aCodecCbx.Location = new Point(25, 39);
			this.aCodecCbx.Margin = new Padding(4, 4, 4, 4);
			this.aCodecCbx.Name = "aCodecCbx";
			this.aCodecCbx.Size = new Size(119, 24);
			this.aCodecCbx.TabIndex = 0;
			this.okBtn.Location = new Point(149, 187);
			this.okBtn.Margin = new Padding(4, 4, 4, 4);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new Size(100, 28);
			this.okBtn.TabIndex = 2;
			this.okBtn.Text = "OK";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new EventHandler(this.okBtn_Click);
			this.cancelBtn.Location = new Point(313, 187);
			this.cancelBtn.Margin = new Padding(4, 4, 4, 4);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new Size(100, 28);
			this.cancelBtn.TabIndex = 3;
			this.cancelBtn.Text = "Cancel";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new EventHandler(this.cancelBtn_Click);
			base.AutoScaleDimensions = new SizeF(8f, 16f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(535, 225);
			base.Controls.Add(this.cancelBtn);
			base.Controls.Add(this.okBtn);
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Margin = new Padding(4, 4, 4, 4);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ParamForm";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Output file parameters";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			base.ResumeLayout(false);
		}

		private unsafe void okBtn_Click(object sender, EventArgs e)
		{
			int num;
			string str = null;
			num = 0;
			if (m_bIsVideo)
			{
				m_formatInfo->vCodec = (int)Utils.parseValue(Utils.toNativeString(ViewToCodec(vCodecCbx.Text)), 0, 1);
				int.TryParse(vBitrateCbx.Text, out num);
				// A non-positive bitrate leaves the earlier value in place; a non-numeric entry
				// counts as 0 and leaves it too.
				if (num > 0)
				{
					m_formatInfo->vBitrate = num;
				}
				str = vFramerateCbx.Text.Trim();
				// Text longer than two characters is taken as a rate over 1001: "23.976" gives
				// 24000/1001 and any other, such as "29.97", gives 30000/1001; shorter text uses
				// base 1, so "25" gives 25/1.
				if (str.Length > 2)
				{
					if (str == "23.976")
					{
						m_formatInfo->fBase = 1001;
						m_formatInfo->fRate = 24000;
					}
					else
					{
						m_formatInfo->fBase = 1001;
						m_formatInfo->fRate = 30000;
					}
				}
				else
				{
					m_formatInfo->fBase = 1;
					m_formatInfo->fRate = Convert.ToInt32(str);
				}
			}
			else
			{
				m_formatInfo->vCodec = 0;
				m_formatInfo->vBitrate = 0L;
				m_formatInfo->fBase = 1;
				m_formatInfo->fRate = 0;
			}
			m_formatInfo->aCodec = (int)Utils.parseValue(Utils.toNativeString(ViewToCodec(aCodecCbx.Text)), 1, 1);
			// Convert.ToInt32 throws on text that is not a number, unlike the TryParse used for
			// the video bitrate; this box is a drop-down list, so its text comes from its items.
			num = Convert.ToInt32(aBitrateCbx.Text);
			if (num > 0)
			{
				m_formatInfo->audio_bitrate = num;
			}
			num = Convert.ToInt32(aSamplerateCbx.Text);
			if (num > 0)
			{
				m_formatInfo->sampleRate = num;
			}
			base.Close();
		}

		private void setComboValue(ComboBox combo, string value)
		{
			// IndexOf gives -1 for an unlisted value, which is then appended and selected, so the
			// box always shows the value passed.
			combo.SelectedIndex = combo.Items.IndexOf(value);
			if (combo.SelectedIndex == -1)
			{
				int num = combo.Items.Add(value);
				combo.SelectedIndex = num;
			}
		}

		/// <summary>
		/// Fills the codec boxes with the codecs the output format can hold, and shows the current
		/// codecs, bitrates, frame rate and sample rate.
		/// </summary>
		private unsafe void showParameters(FormatInfo* formatInfo)
		{
			// The format's row holds comma-separated video codec names in column 2 and audio codec
			// names in column 3; empty entries are dropped.
			int row = Utils.formatRow(Utils.toManagedString(formatInfo->Format));
			vCodecCbx.Items.AddRange(Utils.formats[row, 2].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			aCodecCbx.Items.AddRange(Utils.formats[row, 3].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			setComboValue(vCodecCbx, Utils.codecs[formatInfo->vCodec, 0]);
			setComboValue(vBitrateCbx, Convert.ToString(formatInfo->vBitrate));
			// Base 1001 marks a fractional rate: fRate 24000 shows as "23.976" and any other fRate
			// as "29.97".
			if (formatInfo->fBase == 1001)
			{
				setComboValue(vFramerateCbx, formatInfo->fRate == 24000 ? "23.976" : "29.97");
			}
			else
			{
				setComboValue(vFramerateCbx, Convert.ToString(formatInfo->fRate));
			}
			setComboValue(aCodecCbx, Utils.codecs[formatInfo->aCodec, 0]);
			setComboValue(aBitrateCbx, Convert.ToString(formatInfo->audio_bitrate));
			setComboValue(aSamplerateCbx, Convert.ToString(formatInfo->sampleRate));
			groupBox1.Enabled = m_bIsVideo;
		}

		/// <summary>
		/// The id of the codec shown under text, as text for Utils.parseValue.
		/// </summary>
		private string ViewToCodec(string text)
		{
			return Convert.ToString(Utils.codecId(text));
		}

		private void cancelBtn_Click(object sender, EventArgs e)
		{
			base.Close();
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
