/*
 * Main window of a media converter, organised as three tabs: input files, output settings and
 * conversion progress. Adding a file reads its stream information, then appends one ConvertParams
 * to convertFilesList and one row to inputFilesLst. The output tab edits the native output
 * settings of the selected entry through the format combos, size boxes, profile tree and
 * parameters dialog, and displayOutputFileList redraws the output list from those settings.
 * Convert copies the list and three callbacks into static Transcoder fields and starts a worker
 * thread. The worker reports through setProgress and handleEvent, which marshal onto the UI thread
 * with Invoke. convertFilesList, inputFilesLst and outputFilesLst are kept in the same order, and
 * changeWork stops the selection handlers from re-entering each other.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using VideoConverter;
using Microsoft.Win32;
using System.Diagnostics;

namespace VideoConverter
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Whether settings changed on the selected output are copied to every other file; read
        /// from and written to the registry by loadOptions and saveOptions.
        /// </summary>
        static bool applyForAllOpt = false;
        /// <summary>
        /// When set, the last finished file starts a system shutdown instead of showing the
        /// completion message; persisted like applyForAllOpt.
        /// </summary>
        static bool shutdownComputerOpt = false;
        /// <summary>
        /// Re-entrancy guard shared by displayOutputFileList and
        /// outputFilesLst_SelectedIndexChanged. Rebuilding or reselecting list rows raises
        /// selection events, and without the guard each handler would run the other while it is
        /// half done.
        /// </summary>
        static bool changeWork = false;
        /// <summary>
        /// Win32 calls used by MainForm_Load to add Help and About entries to the window's system
        /// menu; WndProc handles their command ids.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)] 
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool InsertMenuW (IntPtr hMenu, int wPosition, int wFlags, int wIDNewItem, string lpNewItem);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] 
        static extern IntPtr GetSystemMenu (IntPtr hWnd, bool bRevert);       
        /// <summary>
        /// One entry per added input file, in the same order as the rows of inputFilesLst;
        /// findParamsInList relies on that order when it maps the selected row to an entry.
        /// </summary>
        static List<ConvertParams> convertFilesList;
        static string outputDirOpt;
        /// <summary>
        /// Set by the Stop button and cleared in handleEventUI once the worker reports the stopped
        /// file; while set, the Output tab keeps Convert disabled.
        /// </summary>
        bool stopRequest;
        /// <summary>
        /// Set once the form has closed, so that events still arriving from the worker are ignored
        /// in handleEventUI.
        /// </summary>
        bool exitRequest;
        long begTime;

        private System.Windows.Forms.SaveFileDialog saveFileDlg;
        private System.Windows.Forms.TabControl mainTab;
        private System.Windows.Forms.ImageList convImageList;
        private System.Windows.Forms.ListView conversionFilesLst;
        private System.Windows.Forms.Button playBtn;
        private System.Windows.Forms.ImageList typeImageList;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader fileSize;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.CheckBox minimizeToTray;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.TabPage inputFilesTab;
        private System.Windows.Forms.TabPage outputFilesTab;
        private System.Windows.Forms.ListView inputFilesLst;
        private System.Windows.Forms.ColumnHeader fileName;
        private System.Windows.Forms.ColumnHeader format;
        private System.Windows.Forms.ColumnHeader fileResolution;
        private System.Windows.Forms.ColumnHeader fileVBitrate;
        private System.Windows.Forms.ColumnHeader fileABitrate;
        private System.Windows.Forms.Button addFileBtn;
        private System.Windows.Forms.Button continueBtn;
        private System.Windows.Forms.Button removeFileBtn;
        private System.Windows.Forms.Button helpBtn;
        private System.Windows.Forms.ListView outputFilesLst;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.TreeView profileTree;
        private System.Windows.Forms.Label profilesLabel;
        private System.Windows.Forms.GroupBox resolutionGrp;
        private System.Windows.Forms.TextBox heightTbx;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox widthTbx;
        private System.Windows.Forms.CheckBox proportionalChck;
        private System.Windows.Forms.GroupBox outputFormatGrp;
        private System.Windows.Forms.ComboBox outputFormatCbx;
        private System.Windows.Forms.ComboBox formatTypeCbx;
        private System.Windows.Forms.Button paramsBtn;
        private System.Windows.Forms.Button saveFileBtn;
        private System.Windows.Forms.TextBox outputFileTxt;
        private System.Windows.Forms.Button helpBtn2;
        public System.Windows.Forms.CheckBox applyForAll;
        private System.Windows.Forms.Button convertBtn;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Button stopBtn;
        public System.Windows.Forms.CheckBox shutdownComputer;
        private System.Windows.Forms.Button helpBtn3;
        private System.Windows.Forms.LinkLabel productAd;
        private System.Windows.Forms.LinkLabel aldatoLink;
        private System.Windows.Forms.ProgressBar convertProgress;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.OpenFileDialog openFileDlg;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Static table of the supported container types, used for format lookups, the format
        /// combos, file extensions and the list icons.
        /// </summary>
        class MediaType
        {
            public string Name;
            public string ShortName;
            public string Extension;
            public bool InputEnable;
            public bool OutputEnable;
            /// <summary>
            /// TVIDEO or TAUDIO. These codes double as combo and image indexes: formatTypeCbx lists
            /// "video" then "audio", and typeImageList holds the video icon at 0 and the audio icon
            /// at 1.
            /// </summary>
            public sbyte Type;
            public static sbyte TVIDEO = 0;
            public static sbyte TAUDIO = 1;
            public MediaType(string name, string shortname, string extension, bool inputenable, bool outputenable, sbyte type)
            {
                Name = name;
                ShortName = shortname;
                Extension = extension;
                InputEnable = inputenable;
                OutputEnable = outputenable;
                Type = type;
            }

            public MediaType()
            {
                Name = "";
                ShortName = "";
                Extension = "";
                InputEnable = false;
                OutputEnable = false;
                Type = 0;
            }

            /// <summary>
            /// Returns the short name of the first table entry of the given type, "avi" for TVIDEO
            /// and "mp3" for TAUDIO with the table below, or "" when none matches.
            /// </summary>
            public static string getFirstShortName(sbyte type)
            {
                for (int i = 0; i < mediaTypes.GetLength(0); ++i)
                {
                    if (mediaTypes[i].Type == type)
                        return mediaTypes[i].ShortName;
                }
                return "";
            }

            public static string getExtByFormat(string Format)
            {
                string tmp = "";
                // The first pattern of the type's Extension without its '*', e.g. ".mpg" for "mpeg".
                for (int i = 0; i < mediaTypes.GetLength(0); ++i)
                {
                    if (mediaTypes[i].ShortName == Format)
                        tmp = mediaTypes[i].Extension.Split(';')[0].Substring(1);
                }
                return tmp;
            }

            /// <summary>
            /// Substring search in table order: the first entry whose short name, or lower-cased
            /// long name, occurs anywhere in Format wins. For "matroska,webm", no short name
            /// matches, but the Matroska entry's lower-cased name does. Returns null when nothing
            /// matches.
            /// </summary>
            public static MediaType getTypeByName(string Format)
            {
                for (int i = 0; i < mediaTypes.GetLength(0); ++i)
                {
                    if (Format.IndexOf(mediaTypes[i].ShortName) >= 0 ||
                        Format.IndexOf(mediaTypes[i].Name.ToLower()) >= 0)
                        return mediaTypes[i];
                }
                return null;
            }

            public static MediaType[] mediaTypes;
            public static string inputFilter = "";

            /// <summary>
            /// Must run before any lookup, because every other static member reads mediaTypes; the
            /// constructor calls it right after InitializeComponent.
            /// </summary>
            public static void initMediaTypes()
            {
                mediaTypes = new MediaType[]{
                    new MediaType("Avi", "avi", "*.avi", true, true, TVIDEO),
                    new MediaType("Mpeg", "mpeg", "*.mpg;*mpeg", true, true, TVIDEO),
                    new MediaType("Mp4", "mp4", "*.mp4", true, true, TVIDEO),
                    new MediaType("Wmv", "wmv", "*.wmv", true, true, TVIDEO),
                    new MediaType("Mov", "mov", "*.mov", true, true, TVIDEO),
                    new MediaType("Vob", "vob", "*.vob", true, true, TVIDEO),
                    new MediaType("Rm", "rm", "*.rm", true, true, TVIDEO),
                    new MediaType("Dat", "dat", "*.dat", true, true, TVIDEO),
                    new MediaType("Flv", "flv", "*.flv", true, true, TVIDEO),
                    new MediaType("Matroska", "mkv", "*.mkv", true, false, TVIDEO),
                    new MediaType("3gp", "3gp", "*.3gp", true, true, TVIDEO),
                    new MediaType("Mp3", "mp3", "*.mp3", true, true, TAUDIO),
                    new MediaType("Wav", "wav", "*.wav", true, true, TAUDIO),
                    new MediaType("Wma", "wma", "*.wma", true, true, TAUDIO),
                    new MediaType("m4a", "m4a", "*.m4a", true, true, TAUDIO),
                    new MediaType("ogg", "ogg", "*.ogg", true, true, TAUDIO) 
                };

                // Builds an OpenFileDialog filter of description|pattern pairs: first a combined
                // entry for every input-enabled type, then one entry per type, and finally "All
                // files".
                inputFilter = "All supported files (";
                string Exts = "";
                // Exts receives the same extensions joined with ';' so the combined filter pattern
                // matches any of them, while the description text gets them appended unseparated.
                for (int inx = 0; inx < mediaTypes.GetLength(0); ++inx)
                {
                    if (mediaTypes[inx].InputEnable)
                    {
                        inputFilter += mediaTypes[inx].Extension;
                        if (Exts.Length > 0)
                            Exts += ";";
                        Exts += mediaTypes[inx].Extension+"";
                    }
                }
                inputFilter += ")|" + Exts + "|";

                for (int i = 0; i < mediaTypes.GetLength(0); ++i)
                {
                    if (mediaTypes[i].InputEnable)
                        inputFilter += mediaTypes[i].Name + " (" + mediaTypes[i].Extension + ")|" + mediaTypes[i].Extension + "|";
                }

                inputFilter += "All files|*.*";
            }
        }
        /// <summary>
        /// Index into the advertising arrays of the entry currently shown; productAd_LinkClicked
        /// opens the link at this same index.
        /// </summary>
        public static int adIterator = 0;
		public unsafe MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
            bool constructorSucceeded = false;
            // If any step throws, the finally block disposes the half-built form and the exception
            // still propagates to the caller.
            try 
            {
                InitializeComponent();
            
                // Has to follow InitializeComponent, because its filter string is assigned to
                // openFileDlg, which the designer code creates.
                MediaType.initMediaTypes();
                openFileDlg.Filter = MediaType.inputFilter;

                convertFilesList = new List<ConvertParams>();
                m_Ad = new Aldato.Advertising(m_ProductId, m_sVersion);
                aspect_return = true;
                // These delegates are created once and handed to Transcoder on every Convert. They
                // wrap the methods that move worker-thread callbacks onto the UI thread.
                staticProgDelInst = new ProgressDelegate(setProgress);
                staticMsgDelInst = new MessageDelegate(showMessage);
                staticEventDelInst = new EventDelegate(handleEvent);
                loadOptions();

                if (Aldato.Advertising.m_AdLink.Length > 0)
                {
                    // Seeds the rotation from the current time, so each start shows a different
                    // first entry. ShowAd increments before displaying, so the first entry shown
                    // is the one after the seed.
                    adIterator = (int)(Utils.time(null) % Aldato.Advertising.m_AdLink.Length);
                }
                ShowAd();
                changeAdTimer.Start();

                // Setting index 0 raises formatTypeCbx_SelectedIndexChanged, which fills
                // outputFormatCbx with the video formats. The next line's selection changes no
                // file, because the list is still empty and findParamsInList returns null.
                formatTypeCbx.SelectedIndex = 0;
                outputFormatCbx.SelectedIndex = 0;
                
                // Continue, Play, Remove and Convert start disabled; they are enabled as files are
                // added or selected.
                this.continueBtn.Enabled = false;
                playBtn.Enabled = false;
                removeFileBtn.Enabled = false;
                convertBtn.Enabled = false;

                loadProfiles();
                constructorSucceeded = true;
            }
            finally
            {
                if (!constructorSucceeded)
                    base.Dispose(true);
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.GroupBox outputFormatGrpBox;
            System.Windows.Forms.TabPage conversionTab;
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.outputFileTxt = new System.Windows.Forms.TextBox();
            this.resolutionGrp = new System.Windows.Forms.GroupBox();
            this.heightTbx = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.widthTbx = new System.Windows.Forms.TextBox();
            this.proportionalChck = new System.Windows.Forms.CheckBox();
            this.saveFileBtn = new System.Windows.Forms.Button();
            this.outputFormatGrp = new System.Windows.Forms.GroupBox();
            this.outputFormatCbx = new System.Windows.Forms.ComboBox();
            this.formatTypeCbx = new System.Windows.Forms.ComboBox();
            this.paramsBtn = new System.Windows.Forms.Button();
            this.minimizeToTray = new System.Windows.Forms.CheckBox();
            this.convertProgress = new System.Windows.Forms.ProgressBar();
            this.helpBtn3 = new System.Windows.Forms.Button();
            this.shutdownComputer = new System.Windows.Forms.CheckBox();
            this.stopBtn = new System.Windows.Forms.Button();
            this.conversionFilesLst = new System.Windows.Forms.ListView();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.convImageList = new System.Windows.Forms.ImageList(this.components);
            this.mainTab = new System.Windows.Forms.TabControl();
            this.inputFilesTab = new System.Windows.Forms.TabPage();
            this.playBtn = new System.Windows.Forms.Button();
            this.helpBtn = new System.Windows.Forms.Button();
            this.continueBtn = new System.Windows.Forms.Button();
            this.removeFileBtn = new System.Windows.Forms.Button();
            this.addFileBtn = new System.Windows.Forms.Button();
            this.inputFilesLst = new System.Windows.Forms.ListView();
            this.fileName = new System.Windows.Forms.ColumnHeader();
            this.format = new System.Windows.Forms.ColumnHeader();
            this.fileResolution = new System.Windows.Forms.ColumnHeader();
            this.fileSize = new System.Windows.Forms.ColumnHeader();
            this.fileVBitrate = new System.Windows.Forms.ColumnHeader();
            this.fileABitrate = new System.Windows.Forms.ColumnHeader();
            this.typeImageList = new System.Windows.Forms.ImageList(this.components);
            this.outputFilesTab = new System.Windows.Forms.TabPage();
            this.convertBtn = new System.Windows.Forms.Button();
            this.helpBtn2 = new System.Windows.Forms.Button();
            this.applyForAll = new System.Windows.Forms.CheckBox();
            this.profilesLabel = new System.Windows.Forms.Label();
            this.profileTree = new System.Windows.Forms.TreeView();
            this.outputFilesLst = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.productAd = new System.Windows.Forms.LinkLabel();
            this.aldatoLink = new System.Windows.Forms.LinkLabel();
            this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.changeAdTimer = new System.Windows.Forms.Timer(this.components);
            this.saveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            outputFormatGrpBox = new System.Windows.Forms.GroupBox();
            conversionTab = new System.Windows.Forms.TabPage();
            outputFormatGrpBox.SuspendLayout();
            this.outputFormatGrp.SuspendLayout();
            this.resolutionGrp.SuspendLayout();
            conversionTab.SuspendLayout();
            this.mainTab.SuspendLayout();
            this.inputFilesTab.SuspendLayout();
            this.outputFilesTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // outputFormatGrpBox
            // 
            outputFormatGrpBox.Controls.Add(this.outputFileTxt);
            outputFormatGrpBox.Controls.Add(this.resolutionGrp);
            outputFormatGrpBox.Controls.Add(this.saveFileBtn);
            outputFormatGrpBox.Controls.Add(this.outputFormatGrp);
            outputFormatGrpBox.Location = new System.Drawing.Point(269, 266);
            outputFormatGrpBox.Margin = new System.Windows.Forms.Padding(4);
            outputFormatGrpBox.Name = "outputFormatGrpBox";
            outputFormatGrpBox.Padding = new System.Windows.Forms.Padding(4);
            outputFormatGrpBox.Size = new System.Drawing.Size(743, 128);
            outputFormatGrpBox.TabIndex = 30;
            outputFormatGrpBox.TabStop = false;
            outputFormatGrpBox.Text = "Output file";
            // 
            // outputFileTxt
            // 
            this.outputFileTxt.Location = new System.Drawing.Point(8, 21);
            this.outputFileTxt.Margin = new System.Windows.Forms.Padding(4);
            this.outputFileTxt.Name = "outputFileTxt";
            this.outputFileTxt.Size = new System.Drawing.Size(663, 22);
            this.outputFileTxt.TabIndex = 26;
            this.outputFileTxt.TextChanged += new System.EventHandler(this.outputFileTxt_TextChanged);
            this.outputFileTxt.Leave += new System.EventHandler(this.outputFileTxt_Leave);
            // 
            // resolutionGrp
            // 
            this.resolutionGrp.Controls.Add(this.heightTbx);
            this.resolutionGrp.Controls.Add(this.label3);
            this.resolutionGrp.Controls.Add(this.widthTbx);
            this.resolutionGrp.Controls.Add(this.proportionalChck);
            this.resolutionGrp.Location = new System.Drawing.Point(443, 53);
            this.resolutionGrp.Margin = new System.Windows.Forms.Padding(4);
            this.resolutionGrp.Name = "resolutionGrp";
            this.resolutionGrp.Padding = new System.Windows.Forms.Padding(4);
            this.resolutionGrp.Size = new System.Drawing.Size(285, 64);
            this.resolutionGrp.TabIndex = 28;
            this.resolutionGrp.TabStop = false;
            this.resolutionGrp.Text = "Video size";
            // 
            // heightTbx
            // 
            this.heightTbx.Location = new System.Drawing.Point(99, 27);
            this.heightTbx.Margin = new System.Windows.Forms.Padding(4);
            this.heightTbx.Name = "heightTbx";
            this.heightTbx.Size = new System.Drawing.Size(52, 22);
            this.heightTbx.TabIndex = 2;
            this.heightTbx.Text = "480";
            this.heightTbx.TextChanged += new System.EventHandler(this.heightTbx_TextChanged);
            this.heightTbx.Leave += new System.EventHandler(this.leaveSize);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(73, 34);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "X";
            // 
            // widthTbx
            // 
            this.widthTbx.Location = new System.Drawing.Point(12, 27);
            this.widthTbx.Margin = new System.Windows.Forms.Padding(4);
            this.widthTbx.Name = "widthTbx";
            this.widthTbx.Size = new System.Drawing.Size(52, 22);
            this.widthTbx.TabIndex = 0;
            this.widthTbx.Text = "640";
            this.widthTbx.TextChanged += new System.EventHandler(this.widthTbx_TextChanged);
            this.widthTbx.Leave += new System.EventHandler(this.leaveSize);
            // 
            // proportionalChck
            // 
            this.proportionalChck.AutoSize = true;
            this.proportionalChck.Checked = true;
            this.proportionalChck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.proportionalChck.Location = new System.Drawing.Point(164, 33);
            this.proportionalChck.Margin = new System.Windows.Forms.Padding(4);
            this.proportionalChck.Name = "proportionalChck";
            this.proportionalChck.Size = new System.Drawing.Size(104, 21);
            this.proportionalChck.TabIndex = 3;
            this.proportionalChck.Text = "Proportional";
            this.proportionalChck.UseVisualStyleBackColor = true;
            // 
            // saveFileBtn
            // 
            this.saveFileBtn.Location = new System.Drawing.Point(680, 21);
            this.saveFileBtn.Margin = new System.Windows.Forms.Padding(4);
            this.saveFileBtn.Name = "saveFileBtn";
            this.saveFileBtn.Size = new System.Drawing.Size(48, 25);
            this.saveFileBtn.TabIndex = 27;
            this.saveFileBtn.Text = "...";
            this.saveFileBtn.UseVisualStyleBackColor = true;
            this.saveFileBtn.Click += new System.EventHandler(this.saveFileBtn_Click);
            // 
            // outputFormatGrp
            // 
            this.outputFormatGrp.Controls.Add(this.outputFormatCbx);
            this.outputFormatGrp.Controls.Add(this.formatTypeCbx);
            this.outputFormatGrp.Controls.Add(this.paramsBtn);
            this.outputFormatGrp.Location = new System.Drawing.Point(8, 53);
            this.outputFormatGrp.Margin = new System.Windows.Forms.Padding(4);
            this.outputFormatGrp.Name = "outputFormatGrp";
            this.outputFormatGrp.Padding = new System.Windows.Forms.Padding(4);
            this.outputFormatGrp.Size = new System.Drawing.Size(423, 64);
            this.outputFormatGrp.TabIndex = 29;
            this.outputFormatGrp.TabStop = false;
            this.outputFormatGrp.Text = "File format";
            // 
            // outputFormatCbx
            // 
            this.outputFormatCbx.DropDownHeight = 150;
            this.outputFormatCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.outputFormatCbx.FormattingEnabled = true;
            this.outputFormatCbx.IntegralHeight = false;
            this.outputFormatCbx.Location = new System.Drawing.Point(139, 26);
            this.outputFormatCbx.Margin = new System.Windows.Forms.Padding(4);
            this.outputFormatCbx.Name = "outputFormatCbx";
            this.outputFormatCbx.Size = new System.Drawing.Size(99, 24);
            this.outputFormatCbx.TabIndex = 9;
            this.outputFormatCbx.SelectedIndexChanged += new System.EventHandler(this.outputFormatCbx_SelectedIndexChanged);
            // 
            // formatTypeCbx
            // 
            this.formatTypeCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.formatTypeCbx.FormattingEnabled = true;
            this.formatTypeCbx.IntegralHeight = false;
            this.formatTypeCbx.Items.AddRange(new object[] {
            "video",
            "audio"});
            this.formatTypeCbx.Location = new System.Drawing.Point(17, 26);
            this.formatTypeCbx.Margin = new System.Windows.Forms.Padding(4);
            this.formatTypeCbx.Name = "formatTypeCbx";
            this.formatTypeCbx.Size = new System.Drawing.Size(99, 24);
            this.formatTypeCbx.TabIndex = 23;
            this.formatTypeCbx.SelectedIndexChanged += new System.EventHandler(this.formatTypeCbx_SelectedIndexChanged);
            // 
            // paramsBtn
            // 
            this.paramsBtn.Location = new System.Drawing.Point(260, 21);
            this.paramsBtn.Margin = new System.Windows.Forms.Padding(4);
            this.paramsBtn.Name = "paramsBtn";
            this.paramsBtn.Size = new System.Drawing.Size(147, 31);
            this.paramsBtn.TabIndex = 10;
            this.paramsBtn.Text = "Parameters";
            this.paramsBtn.UseVisualStyleBackColor = true;
            this.paramsBtn.Click += new System.EventHandler(this.paramsBtn_Click);
            // 
            // conversionTab
            // 
            conversionTab.Controls.Add(this.minimizeToTray);
            conversionTab.Controls.Add(this.convertProgress);
            conversionTab.Controls.Add(this.helpBtn3);
            conversionTab.Controls.Add(this.shutdownComputer);
            conversionTab.Controls.Add(this.stopBtn);
            conversionTab.Controls.Add(this.conversionFilesLst);
            conversionTab.Location = new System.Drawing.Point(4, 25);
            conversionTab.Margin = new System.Windows.Forms.Padding(4);
            conversionTab.Name = "conversionTab";
            conversionTab.Size = new System.Drawing.Size(1020, 471);
            conversionTab.TabIndex = 2;
            conversionTab.Text = "Conversion";
            conversionTab.UseVisualStyleBackColor = true;
            // 
            // minimizeToTray
            // 
            this.minimizeToTray.AutoSize = true;
            this.minimizeToTray.Location = new System.Drawing.Point(605, 442);
            this.minimizeToTray.Margin = new System.Windows.Forms.Padding(4);
            this.minimizeToTray.Name = "minimizeToTray";
            this.minimizeToTray.Size = new System.Drawing.Size(173, 21);
            this.minimizeToTray.TabIndex = 21;
            this.minimizeToTray.Text = "Minimize to system tray";
            this.minimizeToTray.UseVisualStyleBackColor = true;
            this.minimizeToTray.CheckedChanged += new System.EventHandler(this.minimizeToTray_CheckedChanged);
            // 
            // convertProgress
            // 
            this.convertProgress.Location = new System.Drawing.Point(85, 401);
            this.convertProgress.Margin = new System.Windows.Forms.Padding(4);
            this.convertProgress.Name = "convertProgress";
            this.convertProgress.Size = new System.Drawing.Size(744, 20);
            this.convertProgress.Step = 1;
            this.convertProgress.TabIndex = 20;
            // 
            // helpBtn3
            // 
            this.helpBtn3.Cursor = System.Windows.Forms.Cursors.Default;
            this.helpBtn3.Image = ((System.Drawing.Image)(resources.GetObject("helpBtn3.Image")));
            this.helpBtn3.Location = new System.Drawing.Point(8, 401);
            this.helpBtn3.Margin = new System.Windows.Forms.Padding(4);
            this.helpBtn3.Name = "helpBtn3";
            this.helpBtn3.Size = new System.Drawing.Size(67, 62);
            this.helpBtn3.TabIndex = 19;
            this.helpBtn3.UseVisualStyleBackColor = true;
            this.helpBtn3.Click += new System.EventHandler(this.helpBtn3_Click);
            // 
            // shutdownComputer
            // 
            this.shutdownComputer.AutoSize = true;
            this.shutdownComputer.Location = new System.Drawing.Point(119, 442);
            this.shutdownComputer.Margin = new System.Windows.Forms.Padding(4);
            this.shutdownComputer.Name = "shutdownComputer";
            this.shutdownComputer.Size = new System.Drawing.Size(315, 21);
            this.shutdownComputer.TabIndex = 13;
            this.shutdownComputer.Text = "Shutdown computer when conversion finished";
            this.shutdownComputer.UseVisualStyleBackColor = true;
            this.shutdownComputer.CheckedChanged += new System.EventHandler(this.shutdownComputer_CheckedChanged);
            // 
            // stopBtn
            // 
            this.stopBtn.Enabled = false;
            this.stopBtn.Image = ((System.Drawing.Image)(resources.GetObject("stopBtn.Image")));
            this.stopBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stopBtn.Location = new System.Drawing.Point(839, 401);
            this.stopBtn.Margin = new System.Windows.Forms.Padding(4);
            this.stopBtn.Name = "stopBtn";
            this.stopBtn.Size = new System.Drawing.Size(173, 62);
            this.stopBtn.TabIndex = 12;
            this.stopBtn.Text = "Stop";
            this.stopBtn.UseVisualStyleBackColor = true;
            this.stopBtn.Click += new System.EventHandler(this.stopBtn_Click);
            // 
            // conversionFilesLst
            // 
            this.conversionFilesLst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader10,
            this.columnHeader11,
            this.columnHeader9});
            this.conversionFilesLst.FullRowSelect = true;
            this.conversionFilesLst.GridLines = true;
            this.conversionFilesLst.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.conversionFilesLst.Location = new System.Drawing.Point(0, 0);
            this.conversionFilesLst.Margin = new System.Windows.Forms.Padding(4);
            this.conversionFilesLst.Name = "conversionFilesLst";
            this.conversionFilesLst.Size = new System.Drawing.Size(1011, 393);
            this.conversionFilesLst.StateImageList = this.convImageList;
            this.conversionFilesLst.TabIndex = 0;
            this.conversionFilesLst.UseCompatibleStateImageBehavior = false;
            this.conversionFilesLst.View = System.Windows.Forms.View.Details;
            this.conversionFilesLst.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.conversionFilesLst_ItemMouseHover);
            this.conversionFilesLst.Click += new System.EventHandler(this.conversionFilesLst_Click);
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "File Name";
            this.columnHeader6.Width = 350;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "%";
            this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader7.Width = 76;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Time";
            this.columnHeader10.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader10.Width = 100;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Approximate time";
            this.columnHeader11.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader11.Width = 100;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Time left";
            this.columnHeader9.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader9.Width = 100;
            // 
            // convImageList
            // 
            this.convImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("convImageList.ImageStream")));
            this.convImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.convImageList.Images.SetKeyName(0, "st_proc.bmp");
            this.convImageList.Images.SetKeyName(1, "smallplay.png");
            // 
            // mainTab
            // 
            this.mainTab.Controls.Add(this.inputFilesTab);
            this.mainTab.Controls.Add(this.outputFilesTab);
            this.mainTab.Controls.Add(conversionTab);
            this.mainTab.Location = new System.Drawing.Point(0, 0);
            this.mainTab.Margin = new System.Windows.Forms.Padding(4);
            this.mainTab.Name = "mainTab";
            this.mainTab.SelectedIndex = 0;
            this.mainTab.Size = new System.Drawing.Size(1028, 500);
            this.mainTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.mainTab.TabIndex = 0;
            this.mainTab.SelectedIndexChanged += new System.EventHandler(this.mainTab_SelectedIndexChanged);
            // 
            // inputFilesTab
            // 
            this.inputFilesTab.Controls.Add(this.playBtn);
            this.inputFilesTab.Controls.Add(this.helpBtn);
            this.inputFilesTab.Controls.Add(this.continueBtn);
            this.inputFilesTab.Controls.Add(this.removeFileBtn);
            this.inputFilesTab.Controls.Add(this.addFileBtn);
            this.inputFilesTab.Controls.Add(this.inputFilesLst);
            this.inputFilesTab.Location = new System.Drawing.Point(4, 25);
            this.inputFilesTab.Margin = new System.Windows.Forms.Padding(4);
            this.inputFilesTab.Name = "inputFilesTab";
            this.inputFilesTab.Padding = new System.Windows.Forms.Padding(4);
            this.inputFilesTab.Size = new System.Drawing.Size(1020, 471);
            this.inputFilesTab.TabIndex = 0;
            this.inputFilesTab.Text = "Input files";
            this.inputFilesTab.UseVisualStyleBackColor = true;
            // 
            // playBtn
            // 
            this.playBtn.Image = ((System.Drawing.Image)(resources.GetObject("playBtn.Image")));
            this.playBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.playBtn.Location = new System.Drawing.Point(441, 402);
            this.playBtn.Margin = new System.Windows.Forms.Padding(4);
            this.playBtn.Name = "playBtn";
            this.playBtn.Size = new System.Drawing.Size(109, 62);
            this.playBtn.TabIndex = 19;
            this.playBtn.Text = "Play";
            this.playBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.playBtn.UseVisualStyleBackColor = true;
            this.playBtn.Click += new System.EventHandler(this.playBtn_Click);
            // 
            // helpBtn
            // 
            this.helpBtn.Cursor = System.Windows.Forms.Cursors.Default;
            this.helpBtn.Image = ((System.Drawing.Image)(resources.GetObject("helpBtn.Image")));
            this.helpBtn.Location = new System.Drawing.Point(8, 401);
            this.helpBtn.Margin = new System.Windows.Forms.Padding(4);
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.Size = new System.Drawing.Size(67, 62);
            this.helpBtn.TabIndex = 18;
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // continueBtn
            // 
            this.continueBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.continueBtn.Image = ((System.Drawing.Image)(resources.GetObject("continueBtn.Image")));
            this.continueBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.continueBtn.Location = new System.Drawing.Point(839, 401);
            this.continueBtn.Margin = new System.Windows.Forms.Padding(4);
            this.continueBtn.Name = "continueBtn";
            this.continueBtn.Size = new System.Drawing.Size(173, 62);
            this.continueBtn.TabIndex = 7;
            this.continueBtn.Text = "Continue";
            this.continueBtn.UseVisualStyleBackColor = true;
            this.continueBtn.Click += new System.EventHandler(this.continueBtn_Click);
            // 
            // removeFileBtn
            // 
            this.removeFileBtn.Image = ((System.Drawing.Image)(resources.GetObject("removeFileBtn.Image")));
            this.removeFileBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.removeFileBtn.Location = new System.Drawing.Point(281, 402);
            this.removeFileBtn.Margin = new System.Windows.Forms.Padding(4);
            this.removeFileBtn.Name = "removeFileBtn";
            this.removeFileBtn.Size = new System.Drawing.Size(109, 62);
            this.removeFileBtn.TabIndex = 6;
            this.removeFileBtn.Text = "Remove";
            this.removeFileBtn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.removeFileBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.removeFileBtn.UseVisualStyleBackColor = true;
            this.removeFileBtn.Click += new System.EventHandler(this.removeFileBtn_Click);
            // 
            // addFileBtn
            // 
            this.addFileBtn.Image = ((System.Drawing.Image)(resources.GetObject("addFileBtn.Image")));
            this.addFileBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.addFileBtn.Location = new System.Drawing.Point(121, 401);
            this.addFileBtn.Margin = new System.Windows.Forms.Padding(4);
            this.addFileBtn.Name = "addFileBtn";
            this.addFileBtn.Size = new System.Drawing.Size(109, 62);
            this.addFileBtn.TabIndex = 5;
            this.addFileBtn.Text = "Add";
            this.addFileBtn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.addFileBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.addFileBtn.UseVisualStyleBackColor = true;
            this.addFileBtn.Click += new System.EventHandler(this.addFileBtn_Click);
            // 
            // inputFilesLst
            // 
            this.inputFilesLst.AutoArrange = false;
            this.inputFilesLst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.fileName,
            this.format,
            this.fileResolution,
            this.fileSize,
            this.fileVBitrate,
            this.fileABitrate});
            this.inputFilesLst.FullRowSelect = true;
            this.inputFilesLst.GridLines = true;
            this.inputFilesLst.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.inputFilesLst.HideSelection = false;
            this.inputFilesLst.Location = new System.Drawing.Point(0, 0);
            this.inputFilesLst.Margin = new System.Windows.Forms.Padding(4);
            this.inputFilesLst.Name = "inputFilesLst";
            this.inputFilesLst.ShowItemToolTips = true;
            this.inputFilesLst.Size = new System.Drawing.Size(1011, 393);
            this.inputFilesLst.StateImageList = this.typeImageList;
            this.inputFilesLst.TabIndex = 4;
            this.inputFilesLst.UseCompatibleStateImageBehavior = false;
            this.inputFilesLst.View = System.Windows.Forms.View.Details;
            this.inputFilesLst.SelectedIndexChanged += new System.EventHandler(this.inputFilesLst_SelectedIndexChanged);
            this.inputFilesLst.MouseUp += new System.Windows.Forms.MouseEventHandler(this.inputFilesLst_MouseUp);
            this.inputFilesLst.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.inputFilesLst_ItemSelectionChanged);
            // 
            // fileName
            // 
            this.fileName.Text = "File Name";
            this.fileName.Width = 350;
            // 
            // format
            // 
            this.format.Text = "Format";
            this.format.Width = 55;
            // 
            // fileResolution
            // 
            this.fileResolution.Text = "Resolution";
            this.fileResolution.Width = 70;
            // 
            // fileSize
            // 
            this.fileSize.Text = "Size";
            this.fileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.fileSize.Width = 95;
            // 
            // fileVBitrate
            // 
            this.fileVBitrate.Text = "Video Bitrate";
            this.fileVBitrate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.fileVBitrate.Width = 81;
            // 
            // fileABitrate
            // 
            this.fileABitrate.Text = "Audio Bitrate";
            this.fileABitrate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.fileABitrate.Width = 81;
            // 
            // typeImageList
            // 
            this.typeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("typeImageList.ImageStream")));
            this.typeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.typeImageList.Images.SetKeyName(0, "video2.bmp");
            this.typeImageList.Images.SetKeyName(1, "audio4.bmp");
            // 
            // outputFilesTab
            // 
            this.outputFilesTab.CausesValidation = false;
            this.outputFilesTab.Controls.Add(this.convertBtn);
            this.outputFilesTab.Controls.Add(this.helpBtn2);
            this.outputFilesTab.Controls.Add(this.applyForAll);
            this.outputFilesTab.Controls.Add(outputFormatGrpBox);
            this.outputFilesTab.Controls.Add(this.profilesLabel);
            this.outputFilesTab.Controls.Add(this.profileTree);
            this.outputFilesTab.Controls.Add(this.outputFilesLst);
            this.outputFilesTab.Location = new System.Drawing.Point(4, 25);
            this.outputFilesTab.Margin = new System.Windows.Forms.Padding(4);
            this.outputFilesTab.Name = "outputFilesTab";
            this.outputFilesTab.Padding = new System.Windows.Forms.Padding(4);
            this.outputFilesTab.Size = new System.Drawing.Size(1020, 471);
            this.outputFilesTab.TabIndex = 1;
            this.outputFilesTab.Text = "Output files";
            this.outputFilesTab.UseVisualStyleBackColor = true;
            // 
            // convertBtn
            // 
            this.convertBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.convertBtn.Image = ((System.Drawing.Image)(resources.GetObject("convertBtn.Image")));
            this.convertBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.convertBtn.Location = new System.Drawing.Point(839, 401);
            this.convertBtn.Margin = new System.Windows.Forms.Padding(4);
            this.convertBtn.Name = "convertBtn";
            this.convertBtn.Size = new System.Drawing.Size(173, 62);
            this.convertBtn.TabIndex = 33;
            this.convertBtn.Text = "   Convert";
            this.convertBtn.UseVisualStyleBackColor = true;
            this.convertBtn.Click += new System.EventHandler(this.convertBtn_Click);
            // 
            // helpBtn2
            // 
            this.helpBtn2.Cursor = System.Windows.Forms.Cursors.Default;
            this.helpBtn2.Image = ((System.Drawing.Image)(resources.GetObject("helpBtn2.Image")));
            this.helpBtn2.Location = new System.Drawing.Point(8, 401);
            this.helpBtn2.Margin = new System.Windows.Forms.Padding(4);
            this.helpBtn2.Name = "helpBtn2";
            this.helpBtn2.Size = new System.Drawing.Size(67, 62);
            this.helpBtn2.TabIndex = 32;
            this.helpBtn2.UseVisualStyleBackColor = true;
            this.helpBtn2.Click += new System.EventHandler(this.helpBtn2_Click);
            // 
            // applyForAll
            // 
            this.applyForAll.AutoSize = true;
            this.applyForAll.Location = new System.Drawing.Point(269, 238);
            this.applyForAll.Margin = new System.Windows.Forms.Padding(4);
            this.applyForAll.Name = "applyForAll";
            this.applyForAll.Size = new System.Drawing.Size(232, 21);
            this.applyForAll.TabIndex = 31;
            this.applyForAll.Text = "Apply changes for all output files";
            this.applyForAll.UseVisualStyleBackColor = true;
            this.applyForAll.CheckedChanged += new System.EventHandler(this.applyForAll_CheckedChanged);
            // 
            // profilesLabel
            // 
            this.profilesLabel.AutoSize = true;
            this.profilesLabel.Location = new System.Drawing.Point(4, 224);
            this.profilesLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.profilesLabel.Name = "profilesLabel";
            this.profilesLabel.Size = new System.Drawing.Size(129, 17);
            this.profilesLabel.TabIndex = 23;
            this.profilesLabel.Text = "Conversion profiles";
            // 
            // profileTree
            // 
            this.profileTree.Location = new System.Drawing.Point(4, 244);
            this.profileTree.Margin = new System.Windows.Forms.Padding(4);
            this.profileTree.Name = "profileTree";
            this.profileTree.ShowNodeToolTips = true;
            this.profileTree.Size = new System.Drawing.Size(252, 149);
            this.profileTree.TabIndex = 22;
            this.profileTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.profileTree_AfterSelect);
            this.profileTree.Click += new System.EventHandler(this.profileTree_Click);
            // 
            // outputFilesLst
            // 
            this.outputFilesLst.AutoArrange = false;
            this.outputFilesLst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader8,
            this.columnHeader4,
            this.columnHeader5});
            this.outputFilesLst.FullRowSelect = true;
            this.outputFilesLst.GridLines = true;
            this.outputFilesLst.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.outputFilesLst.HideSelection = false;
            this.outputFilesLst.Location = new System.Drawing.Point(0, 0);
            this.outputFilesLst.Margin = new System.Windows.Forms.Padding(4);
            this.outputFilesLst.Name = "outputFilesLst";
            this.outputFilesLst.Size = new System.Drawing.Size(1011, 216);
            this.outputFilesLst.StateImageList = this.typeImageList;
            this.outputFilesLst.TabIndex = 5;
            this.outputFilesLst.UseCompatibleStateImageBehavior = false;
            this.outputFilesLst.View = System.Windows.Forms.View.Details;
            this.outputFilesLst.SelectedIndexChanged += new System.EventHandler(this.outputFilesLst_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "File Name";
            this.columnHeader1.Width = 350;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Format";
            this.columnHeader2.Width = 55;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Resolution";
            this.columnHeader3.Width = 70;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Approximate size";
            this.columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader8.Width = 95;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Video Bitrate";
            this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader4.Width = 81;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Audio Bitrate";
            this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader5.Width = 81;
            // 
            // productAd
            // 
            this.productAd.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.productAd.Location = new System.Drawing.Point(175, 507);
            this.productAd.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.productAd.Name = "productAd";
            this.productAd.Size = new System.Drawing.Size(845, 21);
            this.productAd.TabIndex = 17;
            this.productAd.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.productAd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.productAd_LinkClicked);
            // 
            // aldatoLink
            // 
            this.aldatoLink.AutoSize = true;
            this.aldatoLink.LinkArea = new System.Windows.Forms.LinkArea(2, 18);
            this.aldatoLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.aldatoLink.Location = new System.Drawing.Point(7, 507);
            this.aldatoLink.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.aldatoLink.Name = "aldatoLink";
            this.aldatoLink.Size = new System.Drawing.Size(131, 20);
            this.aldatoLink.TabIndex = 16;
            this.aldatoLink.TabStop = true;
            this.aldatoLink.Text = "© PrivaRen.com";
            this.aldatoLink.UseCompatibleTextRendering = true;
            this.aldatoLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.aldatoLink_LinkClicked);
            // 
            // openFileDlg
            // 
            this.openFileDlg.Filter = resources.GetString("openFileDlg.Filter");
            this.openFileDlg.Multiselect = true;
            this.openFileDlg.Title = "Select files you want to convert";
            // 
            // changeAdTimer
            // 
            this.changeAdTimer.Interval = 15000;
            this.changeAdTimer.Tick += new System.EventHandler(this.changeAdTimer_Tick);
            // 
            // saveFileDlg
            // 
            this.saveFileDlg.Filter = resources.GetString("saveFileDlg.Filter");
            this.saveFileDlg.Title = "Select Output File";
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Movie converter";
            this.notifyIcon.Click += new System.EventHandler(this.notifyIcon_Click_1);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1027, 530);
            this.Controls.Add(this.productAd);
            this.Controls.Add(this.aldatoLink);
            this.Controls.Add(this.mainTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Movie Converter";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
            outputFormatGrpBox.ResumeLayout(false);
            outputFormatGrpBox.PerformLayout();
            this.outputFormatGrp.ResumeLayout(false);
            this.resolutionGrp.ResumeLayout(false);
            this.resolutionGrp.PerformLayout();
            conversionTab.ResumeLayout(false);
            conversionTab.PerformLayout();
            this.mainTab.ResumeLayout(false);
            this.inputFilesTab.ResumeLayout(false);
            this.outputFilesTab.ResumeLayout(false);
            this.outputFilesTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Reads the options from the per-user registry key. Registry.GetValue returns null when
        /// the key itself is missing, hence the fallback to "". Missing booleans come back as the
        /// "False" default.
        /// </summary>
        private void loadOptions()
        {
            string mainKey = "HKEY_CURRENT_USER\\SOFTWARE\\PrivaRen\\" + "Movie Converter v4";
            outputDirOpt = (string)Registry.GetValue(mainKey, "OutputDir", "");
            if (outputDirOpt == null)
            {
                outputDirOpt = "";
            }
            // saveOptions writes the bools through Registry.SetValue, which stores them as the
            // strings "True" or "False"; Convert.ToBoolean parses them back here and maps a null
            // string to false.
            applyForAllOpt = Convert.ToBoolean((string)Registry.GetValue(mainKey, "ApplyForAll", "False"));
            shutdownComputerOpt = Convert.ToBoolean((string)Registry.GetValue(mainKey, "shutdownComputer", "False"));
        }

        /// <summary>
        /// Fills profileTree from profiles.txt in the program folder. A line without a leading tab
        /// becomes a group node. A tab-led line becomes a child of the last group: its text is the
        /// first tab-separated field and its Tag is the second, which profileTree_AfterSelect
        /// parses.
        /// </summary>
        private void loadProfiles()
        {
            string line = null;
            TreeNode childNode;
            char[] firstChar;
            string[] subNodes;
            StreamReader fStr = null;

            try
            {
                fStr = File.OpenText(Application.StartupPath + "\\profiles.txt");
                while (true)
                {
                    line = fStr.ReadLine();
                    if (line == null)
                        break;
                    if (line.TrimStart('\t') != String.Empty)
                    {
                        if (line.IndexOf("\t") == 0)
                        {
                            // Trim drops the leading tab, so splitting on tabs yields the name at
                            // [0] and the profile string at [1].
                            line = line.Trim();
                            firstChar = new char[] { '\t' };
                            subNodes = line.Split(firstChar);
                            
                            // A child line before any group line, or one without a second field,
                            // throws here. The catch then shows the error and keeps the nodes
                            // loaded so far.
                            childNode = profileTree.Nodes[profileTree.Nodes.Count - 1];
                            childNode.Nodes.Add(subNodes[0]);
                            childNode.Nodes[childNode.Nodes.Count - 1].Tag = subNodes[1];
                        }
                        else
                        {
                            profileTree.Nodes.Add(line.Trim());
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error while loading profiles.");
            }
            finally
            {
                // Closes the reader on success and on error alike.
                if (fStr != null)
                    fStr.Close();
            }
        }

        /// <summary>
        /// Called from each option checkbox handler, so every change is persisted at once.
        /// </summary>
        private void saveOptions()
        {
            string mainKey = "HKEY_CURRENT_USER\\SOFTWARE\\PrivaRen\\" + "Movie Converter v4";

            Registry.SetValue(mainKey, "OutputDir", outputDirOpt);
            Registry.SetValue(mainKey, "ApplyForAll", applyForAllOpt);
            Registry.SetValue(mainKey, "shutdownComputer", shutdownComputerOpt);
        }

        public Icon getAppIcon()
        {
            return Icon;
        }

        public static int m_ProductId = 18;
	    public static string m_sVersion = "4.21";
        public static Aldato.Advertising m_Ad;

        public ProgressDelegate staticProgDelInst;
        public MessageDelegate staticMsgDelInst;
        public EventDelegate staticEventDelInst;

        public System.Windows.Forms.Timer changeAdTimer;


        private delegate void DoUpdateProgress(ValueType current, ValueType duration, ValueType time);
        private delegate void DoShowMessage(string message);
        private delegate void DoHandleEvent(ValueType eventCode);

        public bool registered = false;

        bool aspect_return = true;
        float aspect_ratio = 0;

        /// <summary>
        /// Worker-thread entry for progress updates. Control.Invoke runs setProgressUI
        /// synchronously on the UI thread, with the values boxed into the object array. Called on
        /// the UI thread, it runs setProgressUI directly.
        /// </summary>
        private void setProgress(long current, long duration, int time)
        {
            object[] invokeParam;
            DoUpdateProgress uDelegate = null;

            if (this.convertProgress.InvokeRequired)
            {
                uDelegate = new DoUpdateProgress(this.setProgressUI);

                invokeParam = new object[3];
                invokeParam[0] = current;
                invokeParam[1] = duration;
                invokeParam[2] = time;

                this.convertProgress.Invoke(uDelegate, invokeParam);
            }
            else
            {
                this.setProgressUI(current, duration, time);
            }
        }

        /// <summary>
        /// Cainverta long la str
        /// </summary>
        private string Int64ToSizeStr(long bytes)
        {
            string str;
            string str2;
            long num1;
            string str1;
            // Integer division truncates: 5,000,000 bytes gives 4882 KB, shown as "4882 Kb".
            // 20,000,000 bytes gives 19531 KB, which has five digits and is therefore shown as "19
            // Mb".
            num1 = bytes / 1024; // convertesc in KB
            long num2 = num1/1024; // convertesc in MB
            str = string.Format("{0}", num1);
            str1 = string.Format("{0}", num2); // convertesc in MB

            if (str.Length > 4)
            {
                str2 = str1 + " Mb";
            }
            else
            {
                str2 = str + " Kb";
            }
            return str2;
        }

        /// <summary>
        /// Updates the row of the file being converted. Transcoder.currentFile is 1-based, so that
        /// row is at currentFile - 1. Columns 1 to 4 are percent, elapsed, estimated total and time
        /// left.
        /// </summary>
        private void setProgressUI(ValueType current, ValueType duration, ValueType time)
        {
            int videoProgress;
            string currTitle = "";
            int timerSecs;

            long currentInt;
            long endInt;
            
            endInt = Convert.ToInt64(duration);
            timerSecs = Convert.ToInt32(time);

            currentInt = Convert.ToInt64(current);
            // With no known duration, no percentage can be computed, so only the elapsed time is
            // refreshed.
            if (endInt <= 0)
            {

                if (timerSecs > 0)
                {
                    conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[2].Text = IntToTimeStr(timerSecs);
                }
                
                return;
            }

            // Multiplying by 100 before dividing keeps integer precision: 250 of 1000 gives 25.
            // The value is clamped to 100 because the ProgressBar rejects values above its
            // Maximum.
            videoProgress = (int)((currentInt * 100) / endInt);
            if (videoProgress > 100)
                videoProgress = 100;

            this.convertProgress.Value = videoProgress;

            currTitle = "";
            conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[1].Text = Convert.ToString(videoProgress) + "%";
            currTitle = Convert.ToString(videoProgress) + "% "+Utils.getFileName(this.conversionFilesLst.Items[Transcoder.currentFile-1].SubItems[0].Text);
            
            

            // Keeps the tray icon text within 63 characters.
            if (currTitle.Length > 63)
            {
                currTitle = currTitle.Substring(0, 63);
            }
            notifyIcon.Text = currTitle;
            
            conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[2].Text = IntToTimeStr(timerSecs);
            if (currentInt > 0)
            {
                // Estimated total time for the file, scaled from elapsed time by the fraction
                // done. For example, 30 s elapsed at 250 of 1000 gives 120 s total, and the time
                // left below is 120 - 30 = 90 s. The currentInt > 0 test guards the division.
                conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[3].Text = IntToTimeStr((int)(timerSecs*endInt/currentInt));
                // Once current reaches duration, the time left would be zero or negative, so that
                // column keeps its last value.
                if (endInt > currentInt)
                {
                    conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[4].Text = IntToTimeStr((int)((timerSecs * endInt / currentInt) - timerSecs));
                }
            }

        }

        /// <summary>
        /// Converts the native string on the calling thread before marshalling, so only a managed
        /// string is passed to Invoke.
        /// </summary>
        private unsafe void showMessage(sbyte* message)
        {
            object[] invokeParam;
            DoShowMessage uDelegate = null;

            if (this.InvokeRequired)
            {
                uDelegate = new DoShowMessage(this.showMessageUI);

                invokeParam = new object[1];
                invokeParam[0] = new string(message);

                this.Invoke(uDelegate, invokeParam);
            }
            else
            {
                this.showMessageUI(new string(message));
            }
        }

        private void showMessageUI(string message)
        {
        }

        /// <summary>
        /// Same marshalling pattern as setProgress, for the worker's event codes: -1 for an error
        /// and 1 for a finished file. handleEventUI ignores any other code.
        /// </summary>
        private void handleEvent(int eventCode)
        {
            object[] invokeParam;
            DoHandleEvent uDelegate = null;

            if (this.InvokeRequired)
            {
                uDelegate = new DoHandleEvent(this.handleEventUI);

                invokeParam = new object[1];
                invokeParam[0] = eventCode;

                this.Invoke(uDelegate, invokeParam);
            }
            else
            {
                this.handleEventUI(eventCode);
            }
        }

        private unsafe void handleEventUI(ValueType eventCode)
        {
            switch (Convert.ToInt32(eventCode))
            {
                case -1:
                    {
                        if(exitRequest)
                            break;
                        // The worker goes on with the next file, so the controls come back only
                        // after the last one.
                        manageControls(Transcoder.currentFile >= Transcoder.convertFilesList.Count);
                        MessageBox.Show(this, "Error occurred while converting.");
                        break;
                    }
                // Code 1: the file at currentFile - 1 has ended, either normally or because a stop
                // was requested.
                case 1:
                    {
                        if (exitRequest)
                            break;
                        if (stopRequest == false)
                        {
                            // The finished row shows 100%, its estimated total becomes the actual
                            // elapsed time, and the play icon at state index 1 makes
                            // conversionFilesLst_Click open the output.
                            conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[1].Text = "100%";
                            conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[3].Text = conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[2].Text;
                            conversionFilesLst.Items[Transcoder.currentFile - 1].SubItems[4].Text = "00:00:00";

                            conversionFilesLst.Items[Transcoder.currentFile - 1].StateImageIndex = 1;
                            notifyIcon.Text = "Movie Converter";
                            // currentFile counts finished files here, so a value below Count means
                            // the worker moves on to convertFilesList[currentFile].
                            if (Transcoder.currentFile < Transcoder.convertFilesList.Count)
                            {
                                showMessageUI(string.Format("{0}", Utils.toManagedString(convertFilesList[Transcoder.currentFile].inputFormat->name))); // next file
                                this.convertProgress.Value = 0;
                            }
                            else
                            {
                                manageControls(true);
                                if (shutdownComputerOpt)
                                {
                                    // Starts the system shutdown command with "/s" in place of the
                                    // completion message.
                                    System.Diagnostics.Process.Start("ShutDown", "/s");
                                }
                                else
                                {
                                    MessageBox.Show(this, "Conversion complete!");
                                }
                                this.mainTab.SelectedIndex = 2;
                                showMessageUI("Ready...");
                            }
                        }
                        else
                        { // the process was stopped
                            MessageBox.Show(this, "Conversion stopped by user!");
                            // The thread handle was stored on the first list entry by
                            // convertBtn_Click; it is aborted and dropped here.
                            Transcoder.convertFilesList[0].convertThread.Abort();
                            Transcoder.convertFilesList[0].convertThread = null;
                            // The aborted worker never reaches its own reset of this flag, which
                            // would otherwise keep Remove off.
                            Transcoder.conversionInProgress = false;
                            manageControls(true);
                            stopRequest = false;

                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Switches between the idle state (true) and the converting state (false). Stop is always
        /// the opposite of the editing controls, and the progress bar is reset in both directions.
        /// </summary>
        private void manageControls(bool enable)
        {
            convertBtn.Enabled = enable;
            stopBtn.Enabled = !enable;
            addFileBtn.Enabled = enable;
            removeFileBtn.Enabled = enable;
            formatTypeCbx.Enabled = enable;
            outputFileTxt.Enabled = enable;
            saveFileBtn.Enabled = enable;
            outputFormatCbx.Enabled = enable;
            formatTypeCbx.Enabled = enable;
            paramsBtn.Enabled = enable;

            widthTbx.Enabled = enable; 
            heightTbx.Enabled = enable;
            proportionalChck.Enabled = enable;

            profileTree.Enabled = enable;
            convertProgress.Value = 0;
        }

        /// <summary>
        /// Builds one row per file, named after its output path, and configures Transcoder's static
        /// fields before starting the worker, so the thread sees the list, the callbacks and a
        /// cleared stop flag from its first step.
        /// </summary>
        private unsafe void convertBtn_Click(object sender, System.EventArgs e)
        {
            ListViewItem newItem = null;
            Thread convertThread = null;
            string str = null;
            ConvertParams cpr = null;

            if (convertFilesList.Count <= 0)
            {
                System.Windows.Forms.MessageBox.Show("No files to convert.");
                return;
            }
            conversionFilesLst.Items.Clear();
            for (int inx = 0; inx < convertFilesList.Count; ++inx)
            {
                cpr = convertFilesList[inx];

                
                str = Utils.toManagedString(cpr.outputFormat->name);
                newItem = new ListViewItem(str);
                newItem.SubItems.Add("0%");
                newItem.SubItems.Add("00:00:00");
                newItem.SubItems.Add("00:00:00");
                newItem.SubItems.Add("00:00:00");
                newItem.ToolTipText = str;
                newItem.StateImageIndex = 0;
                conversionFilesLst.Items.Add(newItem);
            }
           
            
            convertThread = new Thread(new ThreadStart(ConvertThread.ThreadProc));
            Transcoder.convertFilesList = convertFilesList;
            Transcoder.currentFile = 0;
            Transcoder.registered = registered;
            Transcoder.stopProcess = false;
            Transcoder.progressDelegate = staticProgDelInst;
            Transcoder.messageDelegate = staticMsgDelInst;
            Transcoder.eventDelegate = staticEventDelInst;
            Transcoder.conversionInProgress = true;
            convertThread.Start();
            // Keeps the handle on the first entry so the stop branch in handleEventUI can abort
            // the thread.
            Transcoder.convertFilesList[0].convertThread = convertThread;
            manageControls(false);
            this.mainTab.SelectedIndex = 2;
        }
        
        /// <summary>
        /// Two modes. A non-empty file selects the entry whose input name equals it. An empty
        /// string selects the entry at the index of the first selected row of inputFilesLst, which
        /// works because both collections are kept in the same order. Returns null when nothing
        /// matches.
        /// </summary>
        private unsafe ConvertParams findParamsInList(string file)
        {
            ConvertParams res = null;
            string name = null;
            if (file.Length > 0)
            {
                for (int inx = 0; inx < convertFilesList.Count; ++inx)
                {
                    name = new string(convertFilesList[inx].inputFormat->name);
                    if (name == file)
                    {
                        res = convertFilesList[inx];
                        break;
                    }
                }
            }
            else
            {
                for (int inx = 0; inx < convertFilesList.Count; ++inx)
                {
                    if (inputFilesLst.Items.Count <= inx)
                        break; 
                    
                    if (inputFilesLst.Items[inx].Selected == true && file.Length == 0)
                    {
                        res = convertFilesList[inx];
                        break;
                    }
                }
            }
            
            return res;
        }

        /// <summary>
        /// Redraws outputFilesLst from convertFilesList and keeps the same row selected. When
        /// applyForAllOpt is set, it first copies the selected entry's format, codec, size and
        /// bitrate settings to every other entry.
        /// </summary>
        private unsafe void displayOutputFileList()
        {
            ConvertParams selected = null;
            FormatInfo* format;
            ListViewItem newItem;
            int sel_inx;
            MediaType mt;
            string name;
            sel_inx = 0;
            if (changeWork)
                return;
            changeWork = true;
            long output_size;

            if (applyForAllOpt)
            {
                selected = findParamsInList("");
                if (selected != null)
                {
                    foreach(ConvertParams cParams in convertFilesList){
                        if (cParams == null || cParams == selected)
                            continue;
                        cParams.outputFormat->audio_bitrate = selected.outputFormat->audio_bitrate;
                        cParams.outputFormat->video_bitrate = selected.outputFormat->video_bitrate;

                        Utils.strcpy_s(cParams.outputFormat->Format, 32U, selected.outputFormat->Format);
                        Utils.strcpy_s(cParams.outputFormat->Codec, 32U, selected.outputFormat->Codec);

                        // Each other file keeps its own base name: its output path is recomputed
                        // from its own input path, with the extension of the shared format.
                        Utils.strcpy_s(
                            cParams.outputFormat->name,
                            260U,
                            Utils.toNativeString(Utils.changeExtension(Utils.toManagedString(cParams.inputFormat->name), getFileExtFromFormat(cParams.outputFormat->Format)))
                        );

                        cParams.outputFormat->height = selected.outputFormat->height;
                        cParams.outputFormat->vBitrate = selected.outputFormat->vBitrate;
                        cParams.outputFormat->limit_video_size = selected.outputFormat->limit_video_size;
                        cParams.outputFormat->interlace_mode = selected.outputFormat->interlace_mode;
                        cParams.outputFormat->keep_bitrate = selected.outputFormat->keep_bitrate;
                        cParams.outputFormat->proportional = selected.outputFormat->proportional;

                        cParams.outputFormat->width = selected.outputFormat->width;
                        
                    }
                }
            }

            if (outputFilesLst.Items.Count > 0)
            {
                for (int inx = 0; inx < outputFilesLst.Items.Count; ++inx)
                {
                    if (outputFilesLst.Items[inx].Selected == true)
                    {
                        sel_inx = inx;
                        break;
                    }
                }
            }

            outputFilesLst.Items.Clear();
            foreach(ConvertParams cParams in convertFilesList){
                format = cParams.outputFormat;
                name = Utils.toManagedString(format->name);
                newItem = new ListViewItem(name);
                newItem.SubItems.Add(Utils.toManagedString(format->Format));
                newItem.SubItems.Add(format->width +"x"+ format->height);
                // For example, vBitrate 1,000,000 and audio_bitrate 128,000 with duration 60 give
                // 67,680,000. Dividing by 8 for bits to bytes gives 8,460,000, which
                // Int64ToSizeStr shows as "8261 Kb".
                output_size = (format->vBitrate * format->duration) + (format->audio_bitrate * format->duration); // Est de unde vin calculele estimative
                newItem.SubItems.Add(Int64ToSizeStr(output_size/8));
                newItem.SubItems.Add((format->vBitrate / 1000) + " Kbps");
                newItem.SubItems.Add((format->audio_bitrate / 1000) + " Kbps");
                newItem.ToolTipText = name;

                // An unknown format is shown with the icon of the first video type, as in addFile.
                mt = MediaType.getTypeByName(new string(format->Format));
                if (mt == null)
                    mt = MediaType.getTypeByName(MediaType.getFirstShortName(MediaType.TVIDEO));

                if (mt.Type == MediaType.TVIDEO)
                {
                    newItem.StateImageIndex = 0;
                }
                else
                {
                    newItem.StateImageIndex = 1;
                }

                outputFilesLst.Items.Add(newItem);
             }
            // The guard is released before reselecting, so the selection below runs
            // outputFilesLst_SelectedIndexChanged and reloads the editing controls for that row.
            changeWork = false;

            if (outputFilesLst.Items.Count > 0)
            {
                if (sel_inx >= outputFilesLst.Items.Count)
                {
                    sel_inx = 0;
                }
                outputFilesLst.Items[sel_inx].Selected = true;
                // The input list gets the same selection so that findParamsInList("") resolves to
                // the entry just shown.
                inputFilesLst.Items[sel_inx].Selected = true;
            }
        }
        
        /// <summary>
        /// Does nothing when registered is true. Otherwise it moves to the next advertising text,
        /// wrapping at the end of m_AdText, and runs on each tick of changeAdTimer.
        /// </summary>
        private void ShowAd()
        {
            if (registered == true)
                return;
            adIterator++;
            if (adIterator == Aldato.Advertising.m_AdText.Length)
                adIterator = 0;
            productAd.Text = (string)Aldato.Advertising.m_AdText.GetValue(adIterator);
        }

        private void mainTab_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int inx = mainTab.SelectedIndex;
            switch (inx)
            {
                case 0: // Input
                    break;
                case 1: // Output
                    // Leaving and re-entering the Output tab redraws the list, so edits made
                    // elsewhere show up.
                    displayOutputFileList();
                    // Setting Checked raises applyForAll_CheckedChanged, which writes the same
                    // value back to the registry.
                    applyForAll.Checked = applyForAllOpt;
                    // A running conversion is recognised by an enabled Stop button, or by a stop
                    // the worker has not finished. Convert is only re-enabled when files exist and
                    // nothing is running.
                    if (convertFilesList.Count > 0 && !stopBtn.Enabled && !stopRequest)
                        convertBtn.Enabled = true;
                    break;
                case 2: // Conversion
                    shutdownComputer.Checked = shutdownComputerOpt;
                    break;
                // Any other index, such as -1, returns to the Input tab.
                default:
                    this.mainTab.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Refills outputFormatCbx with the output-enabled formats of the chosen type and selects
        /// the first. With this table, Matroska is the one format that is never offered. Resolution
        /// editing is disabled for audio.
        /// </summary>
        private void UpdateOutputFormatCbx()
        {
            if (this.formatTypeCbx.SelectedIndex == MediaType.TVIDEO)
            {
                this.outputFormatCbx.Items.Clear();
                for (int inx = 0; inx < MediaType.mediaTypes.GetLength(0); ++inx)
                {
                    if (MediaType.mediaTypes[inx].Type == MediaType.TVIDEO && MediaType.mediaTypes[inx].OutputEnable == true)
                        this.outputFormatCbx.Items.Add(MediaType.mediaTypes[inx].ShortName);
                }
                // Selecting index 0 raises outputFormatCbx_SelectedIndexChanged. That handler only
                // changes the file when a combo has focus, as when the user has just picked a new
                // type.
                outputFormatCbx.SelectedIndex = 0;
                this.resolutionGrp.Enabled = true;
            }
            else if (this.formatTypeCbx.SelectedIndex == MediaType.TAUDIO) 
            {
                this.outputFormatCbx.Items.Clear();
                for (int inx = 0; inx < MediaType.mediaTypes.GetLength(0); ++inx)
                {
                    if (MediaType.mediaTypes[inx].Type == MediaType.TAUDIO && MediaType.mediaTypes[inx].OutputEnable == true)
                        this.outputFormatCbx.Items.Add(MediaType.mediaTypes[inx].ShortName);
                }
                outputFormatCbx.SelectedIndex = 0;
                this.resolutionGrp.Enabled = false;
            }
        }

        /// <summary>
        /// Tries each type in turn until its format list contains format. For "mp3", the video pass
        /// misses and the audio pass selects it. A format found in neither list ends on the audio
        /// type with its first format selected.
        /// </summary>
        private void setSelectInputs(string format) 
        {
            for (int inx = 0; inx < formatTypeCbx.Items.Count; ++inx)
            {
                formatTypeCbx.SelectedIndex = inx;
                UpdateOutputFormatCbx();

                outputFormatCbx.SelectedIndex = outputFormatCbx.Items.IndexOf(format);
                if (outputFormatCbx.SelectedIndex < 0)
                {
                    outputFormatCbx.SelectedIndex = 0;
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Copies the output list's selection onto the input list, stopping at the first selected
        /// row, then loads that file's path, size and format into the editing controls.
        /// </summary>
        private unsafe void outputFilesLst_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ConvertParams cParams = null;
            int selIndex = -1;

            if (changeWork)
                return;
            changeWork = true;
            for (int inx = 0; inx < inputFilesLst.Items.Count; ++inx)
            {
                inputFilesLst.Items[inx].Selected = outputFilesLst.Items[inx].Selected;
                if (inputFilesLst.Items[inx].Selected == true)
                {
                    selIndex = inx;
                    break;
                }
            }

            if (selIndex >= 0)
            {
                cParams = findParamsInList(inputFilesLst.Items[selIndex].Text);
            }

            if (cParams != null)
            {
                outputFileTxt.Text = Utils.toManagedString(cParams.outputFormat->name);
                // Setting the width text raises sizeChanged. With Proportional checked and a
                // changed value, this also rewrites the height from the input's aspect before the
                // next line reads it back.
                widthTbx.Text = Convert.ToString(cParams.outputFormat->width, 10);
                heightTbx.Text = Convert.ToString(cParams.outputFormat->height, 10);
                setSelectInputs(new string(cParams.outputFormat->Format));
            }
            changeWork = false;
        }

        /// <summary>
        /// Persists the option immediately; its effect comes on the next displayOutputFileList.
        /// </summary>
        private void applyForAll_CheckedChanged(object sender, System.EventArgs e)
        {
            applyForAllOpt = applyForAll.Checked;
            saveOptions();
        }

        private void continueBtn_Click(object sender, System.EventArgs e)
        {
            this.mainTab.SelectedIndex = 1;
        }      

        private void formatTypeCbx_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateOutputFormatCbx(); 
        }

        /// <summary>
        /// Acts only while one of the two format combos has focus, so the programmatic selections
        /// made by UpdateOutputFormatCbx and setSelectInputs leave the file's format untouched. A
        /// new format renames the output after the input, with the new extension, and then applies
        /// that format's settings.
        /// </summary>
        private unsafe void outputFormatCbx_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ConvertParams cParams = null;
            cParams = findParamsInList("");
            if (cParams != null)
            {           
               if(outputFormatCbx.Focused || formatTypeCbx.Focused){
            
                    if (Utils.toManagedString(cParams.outputFormat->Format) == outputFormatCbx.Text)
                        return; // Same Format

                Utils.strcpy_s(cParams.outputFormat->name, 260U, Utils.toNativeString(Utils.changeExtension(Utils.toManagedString(cParams.inputFormat->name), getFileExtFromFormat(Utils.toNativeString(outputFormatCbx.Text)))));
                outputFileTxt.Text = Utils.toManagedString(cParams.outputFormat->name);

                Utils.setOutputFormat(cParams, Utils.toNativeString(outputFormatCbx.Text));
                displayOutputFileList();
               }
            }
        }

        /// <summary>
        /// Opens ParamForm on the selected file's output settings, passing whether the chosen type
        /// is video, and redraws the list afterwards so whatever the dialog left shows up.
        /// </summary>
        private unsafe void paramsBtn_Click(object sender, System.EventArgs e)
        {
            ConvertParams cParams = null;
            bool isVideo;
            ParamForm paramForm = null;

            // change video params
            cParams = findParamsInList("");
            if (cParams != null)
            {
                if(formatTypeCbx.SelectedIndex == MediaType.TVIDEO)
                    isVideo = true;
                else
                    isVideo = false;

                paramForm = new ParamForm(cParams.outputFormat, isVideo);
                paramForm.ShowDialog();
                paramForm.Dispose();
                displayOutputFileList();
            }
        }

        /// <summary>
        /// Maps a short name to its 1-based position in inputFilter. Entry 1 is "All supported
        /// files", followed by one entry per type in table order, so "avi" gives 2. An unknown name
        /// gives 1.
        /// </summary>
        private unsafe int getFilterIndexFromFormat(sbyte* format)
        {
            string str;
            int res = 1;
            str = new string(format);
            for (int inx = 0; inx < MediaType.mediaTypes.GetLength(0); ++inx)
            {
                if (MediaType.mediaTypes[inx].ShortName == str)
                {
                    res = inx + 2;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Restricts the save dialog to the current output type, for example "Mp4 (*.mp4)|*.mp4".
        /// Without a selected file or with an unknown format, the dialog does not open.
        /// </summary>
        private unsafe void saveFileBtn_Click(object sender, System.EventArgs e)
        {
            MediaType mt = null;
            ConvertParams cParams = null;
            cParams = findParamsInList("");
            if (cParams != null)
            {
                mt = MediaType.getTypeByName(new string(cParams.outputFormat->Format));
                if(mt == null)
                    return;
                saveFileDlg.Filter = mt.Name + " (" + mt.Extension + ")|" + mt.Extension;
            }
            else
            {
                return;
            }

            saveFileDlg.FileName = outputFileTxt.Text;
            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {
                this.outputFileTxt.Text = this.saveFileDlg.FileName;
                Utils.strcpy_s(cParams.outputFormat->name, 260U, Utils.toNativeString(this.outputFileTxt.Text));
                displayOutputFileList();
            }
        }

        /// <summary>
        /// sizeChanged stores the numbers but does not redraw, so the list picks up the new
        /// resolution when focus leaves a size box.
        /// </summary>
        private void leaveSize(object sender, System.EventArgs e)
        {
            displayOutputFileList();
        }

        private void shutdownComputer_CheckedChanged(object sender, System.EventArgs e)
        {
            shutdownComputerOpt = shutdownComputer.Checked;
            saveOptions();
        }

        private void stopBtn_Click(object sender, System.EventArgs e)
        {
            convertBtn.Enabled = false;
            stopBtn.Enabled = false;
            // Only flags the stop. The worker sees Transcoder.stopProcess, and the stop is
            // finished in handleEventUI when the file-done event arrives; Convert stays off until
            // then, so no second worker starts beside this one.
            stopRequest = true;
            Transcoder.stopProcess = true;
        }

        /// <summary>
        /// exitRequest makes handleEventUI ignore later events, and stopProcess asks the worker to
        /// end its current file.
        /// </summary>
        private void MainForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            exitRequest = true;
            Transcoder.stopProcess = true;
        }

        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if(MessageBox.Show("Are you sure you want to exit?", "Exit", MessageBoxButtons.YesNo) == DialogResult.Yes)
                e.Cancel=false;
            else
                e.Cancel = true;
        }

                /// <summary>
                /// Handles the system-menu commands 1000 and 1001 that MainForm_Load inserts. Every
                /// other message, including other system commands, goes to the base handler.
                /// </summary>
                protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0112: // WM_SYSCOMMAND
                    int wParam = (int)m.WParam;
                    switch (wParam)
                    {
                        case 1000: // help
                            System.Diagnostics.Process.Start(Application.StartupPath + "\\help.chm");
                            return;
                        case 1001: // about
                            Aldato.AboutDlg aboutDlg = new Aldato.AboutDlg("Movie Converter", "Version "+ m_sVersion, this.Icon);
                            aboutDlg.ShowDialog();
                            return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }


        private void MainForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            System.Diagnostics.Process.Start(Application.StartupPath + "\\help.chm");
        }

        /// <summary>
        /// Inserts three entries into the window's system menu at positions 5, 6 and 7: one with no
        /// text, then Help and About. Their ids match the cases in WndProc.
        /// </summary>
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            IntPtr hMenu = GetSystemMenu(this.Handle, false);  
            InsertMenuW(hMenu, 5, 0x00000C00, 0, string.Empty);
            InsertMenuW(hMenu, 6, 0x00000400, 1000, "Help...");
            InsertMenuW(hMenu, 7, 0x00000400, 1001, "About...");
        }

        private void helpBtn_Click(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start(Application.StartupPath + "\\help.chm");
        }

        private void helpBtn2_Click(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start(Application.StartupPath + "\\help.chm");
        }

        private void helpBtn3_Click(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start(Application.StartupPath + "\\help.chm");
        }

        private void addFileBtn_Click(object sender, System.EventArgs e)
        {
            if (openFileDlg.ShowDialog() != DialogResult.OK)
                return;
            foreach (string file in openFileDlg.FileNames)
                addFile(file);
        }

        /// <summary>
        /// Reads the file with ffprobe, lets the user choose among several video or audio streams,
        /// and adds it with an output of the first video format (the first audio format when it
        /// has no video) and that format's defaults.
        /// </summary>
        private unsafe void addFile(string file)
        {
            // The native input and output settings live in this ConvertParams. It is added to
            // convertFilesList just before its row is added to inputFilesLst, which keeps both in
            // the same order.
            ConvertParams cParams = new ConvertParams();
            FormatInfo* input = cParams.inputFormat;
            AVStream**[] streams = Transcoder.readFileInfo(file, input);
            if (streams == null)
            {
                MessageBox.Show("Cannot read file " + file + ".");
                return;
            }
            // The three arrays returned by readFileInfo are handed to the selection dialog, which
            // is only shown when StreamSelectForm.needToShow is set.
            StreamSelectForm streamForm = new StreamSelectForm(streams[0], streams[1], streams[2], input);
            if (StreamSelectForm.needToShow)
                streamForm.ShowDialog();
            streamForm.Dispose();

            sbyte* format = Utils.toNativeString(MediaType.getFirstShortName(input->videoStream >= 0 ? MediaType.TVIDEO : MediaType.TAUDIO));
            Utils.strcpy_s(cParams.outputFormat->name, 260U, Utils.toNativeString(Utils.changeExtension(file, getFileExtFromFormat(format))));
            Utils.setOutputFormat(cParams, format);
            // Size and duration are copied from the input after setOutputFormat, so the output
            // starts at the input's size and duration.
            cParams.outputFormat->width = input->width;
            cParams.outputFormat->height = input->height;
            cParams.outputFormat->duration = input->duration;
            convertFilesList.Add(cParams);

            ListViewItem newItem = new ListViewItem(file);
            newItem.SubItems.Add(Utils.toManagedString(input->Format));
            newItem.SubItems.Add(input->width + "x" + input->height);
            newItem.SubItems.Add(Int64ToSizeStr(new FileInfo(file).Length));
            newItem.SubItems.Add((input->video_bitrate / 1000) + " Kbps");
            newItem.SubItems.Add((input->audio_bitrate / 1000) + " Kbps");
            newItem.ToolTipText = file;
            MediaType mt = MediaType.getTypeByName(Utils.toManagedString(input->Format));
            // An unrecognised format is shown with the first video type's icon, as in the output list.
            if (mt == null)
                mt = MediaType.getTypeByName(MediaType.getFirstShortName(MediaType.TVIDEO));
            // TVIDEO and TAUDIO double as image indexes in typeImageList.
            newItem.StateImageIndex = mt.Type;
            inputFilesLst.Items.Add(newItem);
            continueBtn.Enabled = true;
        }

        /// <summary>
        /// Opens the first selected input with the program associated with it; the button is only
        /// enabled while a row is selected.
        /// </summary>
        private void playBtn_Click(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start(inputFilesLst.SelectedItems[0].Text);
        }

        /// <summary>
        /// A click on a finished row (the play icon) opens its output file.
        /// </summary>
        private void conversionFilesLst_Click(object sender, System.EventArgs e)
        {
            if (conversionFilesLst.SelectedItems.Count > 0 && conversionFilesLst.SelectedItems[0].StateImageIndex == 1)
                System.Diagnostics.Process.Start(conversionFilesLst.SelectedItems[0].Text);
        }

        private unsafe string getFileExtFromFormat(sbyte* format)
        {
            return MediaType.getExtByFormat(new string(format));
        }

        /// <summary>
        /// Formats a count of seconds as hh:mm:ss: 3725 gives "01:02:05".
        /// </summary>
        private string IntToTimeStr(int seconds)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        private void widthTbx_TextChanged(object sender, System.EventArgs e)
        {
            sizeChanged(widthTbx, heightTbx);
        }

        private void heightTbx_TextChanged(object sender, System.EventArgs e)
        {
            sizeChanged(heightTbx, widthTbx);
        }

        /// <summary>
        /// Writes the typed width or height to the selected file's output; with Proportional
        /// checked the other box follows the input's aspect, rounded to an even number.
        /// aspect_return stops the other box from sending the change back.
        /// </summary>
        private unsafe void sizeChanged(TextBox changed, TextBox other)
        {
            int value;
            ConvertParams cParams = findParamsInList("");
            if (cParams == null || !int.TryParse(changed.Text, out value))
                return;
            if (changed == widthTbx)
                cParams.outputFormat->width = value;
            else
                cParams.outputFormat->height = value;
            if (proportionalChck.Checked && aspect_return && cParams.inputFormat->height > 0)
            {
                aspect_ratio = (float)cParams.inputFormat->width / cParams.inputFormat->height;
                int follow = (int)Math.Round(changed == widthTbx ? value / aspect_ratio : value * aspect_ratio);
                aspect_return = false;
                other.Text = Convert.ToString(follow + follow % 2);
                aspect_return = true;
            }
        }

        /// <summary>
        /// Fires every 15 seconds, the interval set in the designer code, and rotates the
        /// advertising text.
        /// </summary>
        private void changeAdTimer_Tick(object sender, System.EventArgs e)
        {
            ShowAd();
        }

        private void productAd_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(Aldato.Advertising.m_AdLink[adIterator]);
        }

        /// <summary>
        /// Opens the maker's site that the label names after its "© ".
        /// </summary>
        private void aldatoLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + aldatoLink.Text.Substring(2));
        }

        /// <summary>
        /// Walks the rows from last to first, so removing a row does not shift the indexes still to
        /// be visited. Each entry is found by its input path before its row is removed.
        /// </summary>
        private void removeFileBtn_Click(object sender, System.EventArgs e)
        {
            int inx;
            for (inx = inputFilesLst.Items.Count - 1; inx >= 0; --inx)
            {
                if (inputFilesLst.Items[inx].Selected == true)
                {
                    convertFilesList.Remove(findParamsInList(inputFilesLst.Items[inx].Text));
                    inputFilesLst.Items[inx].Remove();
                }
                if (inputFilesLst.Items.Count == 0)
                {
                    this.continueBtn.Enabled = false;
                    this.playBtn.Enabled = false;
                    this.removeFileBtn.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A mouse-up on an empty list, or one with no row selected, opens the add-file dialog.
        /// </summary>
        private void inputFilesLst_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (inputFilesLst.Items.Count == 0 || inputFilesLst.SelectedIndices.Count == 0)
            {
                addFileBtn_Click(sender, null);
            }
        }

        private void inputFilesLst_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (inputFilesLst.SelectedIndices.Count > 0)
            {
                playBtn.Enabled = true;
                // Remove stays disabled while Transcoder reports a conversion in progress.
                if (Transcoder.conversionInProgress)
                    removeFileBtn.Enabled = false;
                else
                    removeFileBtn.Enabled = true;
            }
            else
            {
                removeFileBtn.Enabled = false;
                playBtn.Enabled = false;
            }
        }

        /// <summary>
        /// Copies each edit of the path box straight into the selected file's native output name.
        /// The list is redrawn only on Leave.
        /// </summary>
        private unsafe void outputFileTxt_TextChanged(object sender, System.EventArgs e)
        {
            ConvertParams cParams = null;
            
            cParams = findParamsInList("");
            if(cParams == null)
                return;
            else if (Utils.toManagedString(cParams.outputFormat->name) == outputFileTxt.Text)
                return;
            else
                Utils.strcpy_s(cParams.outputFormat->name, 260U, Utils.toNativeString(outputFileTxt.Text));
        }

        /// <summary>
        /// Warns, but still accepts, when the typed output path already names an existing file.
        /// </summary>
        private void outputFileTxt_Leave(object sender, System.EventArgs e)
        {
            if (File.Exists(outputFileTxt.Text))
            {
                MessageBox.Show("File " + outputFileTxt.Text + " exists.", "File exists");
            }
            displayOutputFileList();

        }

        /// <summary>
        /// Clicking the node that is already selected raises no AfterSelect, so the click handler
        /// runs it directly to apply the profile again.
        /// </summary>
        private void profileTree_Click(object sender, System.EventArgs e)
        {
            TreeViewEventArgs e2 = null;
            if (profileTree.SelectedNode != null)
            {
                e2 = new TreeViewEventArgs(profileTree.SelectedNode);
                profileTree_AfterSelect(sender, e2);
            }
        }

        private unsafe void profileTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            ConvertParams cParams;    
            string[] arrStr;
            int oW, oH;
            int iW, iH;

            char[] separators;
            string fileInfoStr = null;

            int res;
            float iRatio, oRatio;
            separators = new char[] { ',' };
            // Only child nodes carry a Tag; clicking a group node changes nothing.
            if (e.Node.IsSelected == true && e.Node.Tag != null)
            {
                fileInfoStr = e.Node.Tag.ToString();

                cParams = findParamsInList("");

                // The tag is a comma-separated list. Index 0 is the format, 1 the interlace flag,
                // 2 and 3 width and height, 4 the video bitrate, 6 the size limit, 7 the audio
                // bitrate and 8 the video bitrate's ceiling. Index 5 is not read. The tag
                // must therefore hold at least nine non-empty fields, since empty entries are
                // removed before indexing.
                if (fileInfoStr.Length > 5 && cParams != null)
                {
                    // Format
                    arrStr = fileInfoStr.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                    Utils.strcpy_s(cParams.outputFormat->Format, 32U, Utils.toNativeString(arrStr[0]));                   
                    Utils.strcpy_s(cParams.outputFormat->name, 260U, Utils.toNativeString(Utils.changeExtension(Utils.toManagedString(cParams.outputFormat->name), getFileExtFromFormat(cParams.outputFormat->Format))));
                    outputFileTxt.Text = Utils.toManagedString(cParams.outputFormat->name);

                    // Format defaults are applied first, so the profile's own values below
                    // override them.
                    Utils.setFormatDefaults(cParams.outputFormat->Format, cParams.outputFormat);

                    // Interlace
                    cParams.outputFormat->interlace_mode = (int)Utils.parseValue(Utils.toNativeString(arrStr[1]), 0, 1);

                    // Res
                    oW = Convert.ToInt32(arrStr[2]);
                    oH = Convert.ToInt32(arrStr[3]);

                    iW = cParams.inputFormat->width;
                    iH = cParams.inputFormat->height;
                    // Fits the profile size to the input's aspect by shrinking one side and
                    // rounding it up to an even number. For a 640x480 profile and a 1920x1080
                    // input, the height becomes 1080 * 640 / 1920 = 360, giving 640x360. For a
                    // 1280x720 profile and a 640x480 input, the width becomes 640 * 720 / 480 =
                    // 960, giving 960x720.
                    if (oH > 0 && iH > 0 && oW > 0 && iW > 0)
                    {
                        oRatio = (float)oW / oH;
                        iRatio = (float)iW / iH;
                        if (oRatio > iRatio)
                        {
                            oW = (int)((float)iW * oH / iH);
                            oW = oW + oW % 2;
                        }
                        else if (oRatio < iRatio)
                        {
                            oH = (int)((float)iH * oW / iW);
                            oH = oH + oH % 2;
                        }
                    }

                    cParams.outputFormat->width = oW;
                    cParams.outputFormat->height = oH;

                    // Bitrate V
                    res = Convert.ToInt32(arrStr[4]);
                    // The profile value works as a ceiling: the current bitrate is kept only when
                    // it is positive and not above it. A current 2,000,000 with a profile value of
                    // 1,500,000 becomes 1,500,000, and a current 0 takes the profile value.
                    if (cParams.outputFormat->vBitrate <= 0 ||
                        cParams.outputFormat->vBitrate > res)
                    {
                        cParams.outputFormat->vBitrate = res;
                    }

                    // Limit V
                    cParams.outputFormat->limit_video_size = (int)Utils.parseValue(Utils.toNativeString(arrStr[6]), 1, 1);

                    // Bitrate A
                    res = Convert.ToInt32(arrStr[7]);
                    if (cParams.outputFormat->audio_bitrate <= 0 ||
                        cParams.outputFormat->audio_bitrate > res)
                    {
                        cParams.outputFormat->audio_bitrate = res;
                    }

                    res = Convert.ToInt32(arrStr[8]);
                    if (cParams.outputFormat->video_bitrate <= 0 ||
                        cParams.outputFormat->video_bitrate > res)
                    {
                        cParams.outputFormat->video_bitrate = res;
                    }

                    // Writing the boxes raises sizeChanged, which stores these values back into
                    // the output settings.
                    widthTbx.Text = Convert.ToString(cParams.outputFormat->width, 10);
                    heightTbx.Text = Convert.ToString(cParams.outputFormat->height, 10);

                    setSelectInputs(new string(cParams.outputFormat->Format));

                    displayOutputFileList();
                }
            }
        }

        /// <summary>
        /// The checkbox acts as a one-shot button: it hides the window, shows the tray icon and
        /// unchecks itself again.
        /// </summary>
        private void minimizeToTray_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Hide();
            notifyIcon.Visible = true;
            minimizeToTray.Checked = false;
        }

        /// <summary>
        /// A click on the tray icon restores the window and hides the icon.
        /// </summary>
        private void notifyIcon_Click_1(object sender, System.EventArgs e)
        {
            this.Show();
            notifyIcon.Visible = false;
        }

        /// <summary>
        /// Hovering selects the row under the pointer, and only that row, so a following click
        /// through conversionFilesLst_Click acts on it.
        /// </summary>
        private void conversionFilesLst_ItemMouseHover(object sender, System.Windows.Forms.ListViewItemMouseHoverEventArgs e)
        {
            if (e.Item != null)
            {
                for (int inx = conversionFilesLst.SelectedIndices.Count - 1; inx >= 0; --inx)
                {
                    int i = conversionFilesLst.SelectedIndices[inx];
                    conversionFilesLst.Items[i].Selected = false;
                }
                e.Item.Selected = true;
            }
        }

        /// <summary>
        /// Forwards each per-item change to the same button-state logic as SelectedIndexChanged, so
        /// Play and Remove are updated immediately.
        /// </summary>
        private void inputFilesLst_ItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
        {
            inputFilesLst_SelectedIndexChanged(sender, null);
        }

    }
}
