using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Threading;
using SpeechLib;

public class MainUI : Form
{
	private int textpnt = 10;
	private int height = 23;
	private int width = 80;
	/// <summary>
	/// The text box spans 10 to 310, so the button row starts at 315 and ends at 338, inside the
	/// 345-pixel client height.
	/// </summary>
	private int cvertical = 315;
	public TextBox aText;
	string uName = Environment.UserName;
	private StreamReader sr;

	// Displays GUI
	public MainUI()
	{
		ClientSize = new System.Drawing.Size(580, 345);
		// The icon is loaded relative to the working directory, so a missing file throws from the
		// constructor.
		Icon ear = new System.Drawing.Icon("Ear.ico");

		CenterToScreen();
		FormBorderStyle = FormBorderStyle.FixedSingle;
		Icon = ear;
		MaximizeBox = false;
		Text = "Text2Audio";

		// instantiate control object
		aText = new TextBox();

		// Instantiate buttons	
		Button aBrowse = new Button();
		Button aSpeak = new Button();
		Button aConvert = new Button();
		Button aClear = new Button();
		Button aHelp = new Button();
		Button aAbout = new Button();
		Button aExit = new Button();

		aText.ScrollBars = ScrollBars.Vertical;
		aText.Multiline = true;
		aText.WordWrap = true;
		aText.Text = uName + ", the text that will be converted goes here.";
		aBrowse.Text = "Browse";
		aSpeak.Text = "Speak";
		aConvert.Text = "Convert";
		aClear.Text = "Clear";
		aHelp.Text = "Help";
		aAbout.Text = "About";
		aExit.Text = "Exit";

		// Set size of buttons
		aText.Size = new System.Drawing.Size(560, 300);
		aBrowse.Size = new System.Drawing.Size(width, height);
		aSpeak.Size = new System.Drawing.Size(width, height);
		aConvert.Size = new System.Drawing.Size(width, height);
		aClear.Size = new System.Drawing.Size(width, height);
		aHelp.Size = new System.Drawing.Size(width, height);
		aAbout.Size = new System.Drawing.Size(width, height);
		aExit.Size = new System.Drawing.Size(width, height);

		// Set tab index
		aText.TabIndex = 0;
		aBrowse.TabIndex = 1;
		aSpeak.TabIndex = 2;
		aConvert.TabIndex = 3;
		aClear.TabIndex = 4;
		aHelp.TabIndex = 5;
		aAbout.TabIndex = 6;
		aExit.TabIndex = 7;

		// Add buttons to control collection
		Controls.Add(aText);
		Controls.Add(aBrowse);
		Controls.Add(aSpeak);
		Controls.Add(aConvert);
		Controls.Add(aClear);
		Controls.Add(aHelp);
		Controls.Add(aAbout);
		Controls.Add(aExit);

		// Position buttons		
		aText.Location = new System.Drawing.Point(textpnt, textpnt);
		// Buttons are placed every 80 pixels (one width) from 10, so the last one ends at 490 + 80
		// = 570, inside the 580-pixel client width.
		aBrowse.Location = new System.Drawing.Point(10, cvertical);
		aSpeak.Location = new System.Drawing.Point(90, cvertical);
		aConvert.Location = new System.Drawing.Point(170, cvertical);
		aClear.Location = new System.Drawing.Point(250, cvertical);
		aHelp.Location = new System.Drawing.Point(330, cvertical);
		aAbout.Location = new System.Drawing.Point(410, cvertical);
		aExit.Location = new System.Drawing.Point(490, cvertical);

		// Add button event handlers
		aBrowse.Click += new EventHandler(this.Browse_Click);
		aSpeak.Click += new EventHandler(this.Speak_Click);
		aConvert.Click += new EventHandler(this.Convert_Click);
		aClear.Click += new EventHandler(this.Clear_Click);
		aHelp.Click += new EventHandler(this.Help_Click);
		aAbout.Click += new EventHandler(this.About_Click);
		aExit.Click += new EventHandler(this.Exit_Click);
	} // end MainUI()

	// Opens a File Dialog Box
	// Gives the ability to "Browse" for a text file
	// and have the contents copied to the Text Area
	private void Browse_Click(Object sender, EventArgs e)
	{
		OpenFileDialog FileDialog = new OpenFileDialog();

		try
		{
			FileDialog.CheckFileExists = true;
			FileDialog.CheckPathExists = true;
			FileDialog.DefaultExt = "txt";
			FileDialog.DereferenceLinks = true;
			FileDialog.Filter = "Text files (*.txt)|*.txt";
			FileDialog.Multiselect = false;
			FileDialog.RestoreDirectory = true;
			FileDialog.ShowHelp = true;
			FileDialog.ShowReadOnly = false;
			FileDialog.Title = "Select a file to convert";
			FileDialog.ValidateNames = true;

			if (FileDialog.ShowDialog() == DialogResult.OK)
			{
				sr = new StreamReader(FileDialog.OpenFile());
				aText.Text = sr.ReadToEnd();
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, this.Text);
		}
		finally
		{
			// sr is a field, so after the first file is read it still holds that reader on later
			// clicks, and it is closed again here.
			if (sr != null)
				sr.Close();
		}
	} // end Browse_Click()

	// Action performed when user clicks the Speak button
	private void Speak_Click(Object sender, EventArgs e)
	{
		SpVoiceClass sp = new SpVoiceClass();

		// SVSFDefault speaks synchronously, so the window does not respond until the whole text
		// has been read aloud.
		sp.Speak(aText.Text, SpeechVoiceSpeakFlags.SVSFDefault);

	} // end Speak_Click

	// When the "Convert" button is clicked
	// it converts the text from the text box
	// into a wave file
	private void Convert_Click(Object sender, EventArgs e)
	{
		SaveFileDialog FileDialog = new SaveFileDialog();
	try
	{
			SpeechVoiceSpeakFlags SpFlags = SpeechVoiceSpeakFlags.SVSFlagsAsync;
			SpVoiceClass Voice = new SpVoiceClass();

			FileDialog.Filter = "wav files (*.wav)|*.wav";
			FileDialog.Title = "Save to a wave file";
			FileDialog.FilterIndex = 2;
			FileDialog.RestoreDirectory = true;

			if (FileDialog.ShowDialog() == DialogResult.OK)
			{
				SpFileStream MyStream = new SpFileStreamClass();

				MyStream.Open(FileDialog.FileName, SpeechStreamFileMode.SSFMCreateForWrite, false);
				// The output stream has to be set before Speak, so the voice writes to the file
				// instead of the speakers.
				Voice.AudioOutputStream = MyStream;
				Voice.Speak(aText.Text, SpFlags);
				// Speak was started with the async flag, so this wait must come before the stream
				// is closed, or the wave file would be cut short.
				Voice.WaitUntilDone(Timeout.Infinite);

				MyStream.Close();

				MessageBox.Show("Conversion successful!", "Text2Audio"); 
			}
	}
	catch
	{
        	// Every failure ends here, including COM errors from the speech objects.
        	MessageBox.Show("Something's gone wrong here."); 
	}
	} // end Convert_Click()


	// Clears text area
	private void Clear_Click(Object sender, EventArgs e)
	{
		aText.Text = "";
	} // end Clear_Click


	// Opens help document (index.html)
	private void Help_Click(Object sender, EventArgs e)
	{
		// The path is relative to the working directory and opens in whatever program is
		// registered for .html.
		Process.Start("index.html");
	} // end Help_Click()


	// Returns information about the program's creator,
	// the development date, the unique machine name, and the OS
	private void About_Click(Object sender, EventArgs e)
	{
		string name;
		string machineName = Environment.MachineName;
	
		name = Environment.OSVersion.ToString();

		// Only this exact version string is replaced; any other OS shows the raw OSVersion text.
		if ( name == "Microsoft Windows NT 5.1.2600.0" )
		{
 			name = "Microsoft Windows XP";
		}
		MessageBox.Show(uName + ", you are using: \n\nText2Wav"
		+ "\nDeveloper: Jordan Vale"
		+ "\nDate developed: August 2005"
		+ "\n\nYour OS is: " + name
		+ "\nYour machine name is: " + machineName, Text); 
	} // end About_Click()


	// Returns a DialogResult of 6 (Yes) or 7 (No)
	// which is used with an if statement to decide 
	// what action to perform based on whether
	// Yes or No was pressed
	private void Exit_Click(Object sender, EventArgs e)
	{
		DialogResult question = MessageBox.Show("Are you absolutely, positively sure you want to exit????", "Text2Audio", MessageBoxButtons.YesNo);
	
		if ( question == DialogResult.Yes )
		{
			// calls Application.Exit method to terminate
			// the Application	
			Application.Exit();
		}
	} // end Exit_Click()
}

// Sole purpose is to store main method
public class Text2Audio
{	
	/// <summary>
	/// The speech COM objects and the file dialogs need a single-threaded apartment.
	/// </summary>
	[STAThread]
	public static void Main(string[] args)
	{
		// Instantiate MainUI
		MainUI mainui = new MainUI();

		// Display MainUI
		mainui.ShowDialog();
	} // end Main
} // end Text2Audio
