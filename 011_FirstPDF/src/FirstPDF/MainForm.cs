using System;
using System.Drawing;
using System.Windows.Forms;

namespace FirstPDF
{
    /// <summary>
    /// Main window: the PDF list and the output folders of the two tabs. Every text comes from
    /// InfoLanguage. The conversion itself is not part of this program yet.
    /// </summary>
    public class MainForm : Form
    {
        InfoLanguage language = new InfoLanguage();

        MenuStrip menu = new MenuStrip();
        ToolStripMenuItem menuFile = new ToolStripMenuItem();
        ToolStripMenuItem menuExit = new ToolStripMenuItem();
        ToolStripMenuItem menuSettings = new ToolStripMenuItem();
        ToolStripMenuItem menuSelectLanguage = new ToolStripMenuItem();
        ToolStripMenuItem menuChangeSettings = new ToolStripMenuItem();
        ToolStripMenuItem menuHelp = new ToolStripMenuItem();
        ToolStripMenuItem menuContents = new ToolStripMenuItem();
        ToolStripMenuItem menuAbout = new ToolStripMenuItem();

        Label labelList = new Label();
        ListBox listPdf = new ListBox();
        Button buttonSelectPdf = new Button();
        Button buttonClearList = new Button();

        TabControl tabs = new TabControl();
        TabPage tabWord = new TabPage();
        TabPage tabImages = new TabPage();
        RadioButton radioText = new RadioButton();
        RadioButton radioWord = new RadioButton();
        TextBox textWordFolder = new TextBox();
        Button buttonBrowseWord = new Button();
        Label labelDpi = new Label();
        NumericUpDown numericDpi = new NumericUpDown();
        TextBox textImagesFolder = new TextBox();
        Button buttonBrowseImages = new Button();

        public MainForm()
        {
            ClientSize = new Size(560, 400);
            Text = "First PDF";

            menuFile.DropDownItems.Add(menuExit);
            menuSettings.DropDownItems.AddRange(new ToolStripItem[] { menuSelectLanguage, menuChangeSettings });
            menuHelp.DropDownItems.AddRange(new ToolStripItem[] { menuContents, menuAbout });
            menu.Items.AddRange(new ToolStripItem[] { menuFile, menuSettings, menuHelp });
            menuExit.Click += delegate { Close(); };
            menuSelectLanguage.Click += menuSelectLanguage_Click;
            menuChangeSettings.Click += menuChangeSettings_Click;
            menuAbout.Click += menuAbout_Click;

            labelList.SetBounds(10, 35, 400, 20);
            listPdf.SetBounds(10, 55, 400, 150);
            buttonSelectPdf.SetBounds(420, 55, 130, 28);
            buttonClearList.SetBounds(420, 90, 130, 28);
            buttonSelectPdf.Click += buttonSelectPdf_Click;
            buttonClearList.Click += delegate { listPdf.Items.Clear(); };

            tabs.SetBounds(10, 215, 540, 175);
            radioText.SetBounds(10, 15, 150, 24);
            radioWord.SetBounds(170, 15, 150, 24);
            radioWord.Checked = true;
            textWordFolder.SetBounds(10, 55, 380, 24);
            buttonBrowseWord.SetBounds(400, 53, 120, 28);
            buttonBrowseWord.Click += delegate { BrowseFolder(textWordFolder, language.SaveDialogTitle); };
            tabWord.Controls.AddRange(new Control[] { radioText, radioWord, textWordFolder, buttonBrowseWord });

            labelDpi.SetBounds(10, 17, 60, 20);
            numericDpi.SetBounds(75, 15, 80, 24);
            numericDpi.Maximum = 1200;
            numericDpi.Minimum = 36;
            numericDpi.Value = 150;
            textImagesFolder.SetBounds(10, 55, 380, 24);
            buttonBrowseImages.SetBounds(400, 53, 120, 28);
            buttonBrowseImages.Click += delegate { BrowseFolder(textImagesFolder, language.FolderDescriptionDialog); };
            tabImages.Controls.AddRange(new Control[] { labelDpi, numericDpi, textImagesFolder, buttonBrowseImages });
            tabs.TabPages.AddRange(new TabPage[] { tabWord, tabImages });

            Controls.AddRange(new Control[] { labelList, listPdf, buttonSelectPdf, buttonClearList, tabs, menu });
            MainMenuStrip = menu;
            SetLanguageTexts();
        }

        void SetLanguageTexts()
        {
            menuFile.Text = language.File;
            menuExit.Text = language.Exit;
            menuSettings.Text = language.Settings;
            menuSelectLanguage.Text = language.SelectLanguage;
            menuChangeSettings.Text = language.ChangeSettings;
            menuHelp.Text = language.Help;
            menuContents.Text = language.Contents;
            menuAbout.Text = language.AboutFirstPdf;
            labelList.Text = language.ListWithPdfFiles;
            buttonSelectPdf.Text = language.SelectPdf;
            buttonClearList.Text = language.ClearList;
            tabWord.Text = language.TabTitle1;
            tabImages.Text = language.TabTitle2;
            radioText.Text = language.Text;
            radioWord.Text = language.Word;
            buttonBrowseWord.Text = language.Browse;
            buttonBrowseImages.Text = language.Browse;
            labelDpi.Text = language.Dpi;
        }

        void menuSelectLanguage_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = language.SelectLanguage;
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            language.LanguageReadFromFile(dialog.FileName);
            SetLanguageTexts();
        }

        // Saves the current texts as a language file, to be translated and selected later.
        void menuChangeSettings_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = language.ChangeSettings;
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            StaticMethod.WriteToFile(dialog.FileName, language.LanguageToBytes());
        }

        void buttonSelectPdf_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = language.OpenDialogTitle;
            dialog.Filter = "PDF (*.pdf)|*.pdf";
            dialog.Multiselect = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                listPdf.Items.AddRange(dialog.FileNames);
        }

        void BrowseFolder(TextBox target, string description)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = description;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                target.Text = dialog.SelectedPath;
        }

        void menuAbout_Click(object sender, EventArgs e)
        {
            Form about = new Form();
            about.Text = language.AboutFirstPdf;
            about.ClientSize = new Size(340, 400);
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            foreach (Image picture in new Image[] { PrivovanSoft.Properties.Resources.about_pic_1,
                PrivovanSoft.Properties.Resources.about_pic_150x57, PrivovanSoft.Properties.Resources.about2_pic_164x314 })
            {
                PictureBox box = new PictureBox();
                box.Image = picture;
                box.Size = picture.Size;
                box.BorderStyle = BorderStyle.FixedSingle;
                panel.Controls.Add(box);
            }
            about.Controls.Add(panel);
            about.ShowDialog(this);
        }
    }
}
