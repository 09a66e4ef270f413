/*
 * Runs the program's window on a thread of its own and works it through its buttons the way a user
 * would, then checks the text area, the dialog captions met and the file types offered. Drive
 * starts Main together with a timer that, every 300 ms, finds the form on top, clicks the button
 * the next step names and records what it saw. When no steps are left it closes the window, which
 * lets Main return. The titles and types lists and the open flag keep growing across all the Drive
 * calls made within one test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Drives the program's window through its own buttons, as a user would
public class MainUITests
{
	private List<string> titles = new List<string>();
	private List<object> types = new List<object>();
	/// <summary>
	/// True only if the window was still visible once the steps ran out; Drive clears it before
	/// each run, so it stays false when Exit has already closed the window.
	/// </summary>
	private bool open;
	private static readonly string[] Buttons = new string[] { "Browse", "Speak", "Convert", "Clear", "Help", "About", "Exit" };

	public MainUITests()
	{
		// Relative paths, such as the help file, resolve against the test output folder.
		Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
	}

	// Starts the program through Main on a thread of its own; a timer then clicks, in turn,
	// the button labelled by each step on the form on top (the window or its dialog),
	// typing first the file name that may follow the label; the titles of the dialogs met
	// and the file types their dialogs offer are kept.
	private MainUI Drive(string text, params string[] steps)
	{
		MainUI window = null;
		open = false;
		Queue<string> left = new Queue<string>(steps);
		Thread ui = new Thread(delegate()
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 300;
			timer.Tick += delegate
			{
				if (Application.OpenForms.Count == 0)
					return;
				// The last open form is treated as the top one, since a dialog opened over the
				// window comes after it.
				Form top = Application.OpenForms[Application.OpenForms.Count - 1];
				// The first form seen is the main window; any preset text replaces the greeting
				// before any step runs.
				if (window == null)
				{
					window = (MainUI)top;
					if (text != null)
						window.aText.Text = text;
				}
				if (left.Count == 0)
				{
					// Waiting until the window is on top lets a final dialog finish first.
					if (top == window)
					{
						open = window.Visible;
						timer.Stop();
						window.Close();
					}
					return;
				}
				// Splits at the first space only, so "Save /tmp/t2a-0.wav" gives the label Save
				// and the path.
				string[] step = left.Peek().Split(new char[] { ' ' }, 2);
				Button button = top.Controls.OfType<Button>().FirstOrDefault(b => b.Text == step[0]);
				// The dialog may not be up yet, so the same step is retried on the next tick.
				if (button == null)
					return;
				left.Dequeue();
				if (top != window)
					titles.Add(top.Text);
				// Only plain drop-down lists are read here; their items are the file types a
				// dialog offers.
				types.AddRange(top.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)
					&& c.DropDownStyle == ComboBoxStyle.DropDownList).SelectMany(c => c.Items.Cast<object>()));
				// The typed name goes into the editable combo box.
				if (step.Length > 1)
					top.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = step[1];
				// The click is queued rather than made directly, so a modal dialog it opens
				// doesn't block this tick.
				top.BeginInvoke(new MethodInvoker(button.PerformClick));
			};
			timer.Start();
			Text2Audio.Main(null);
			timer.Dispose();
		});
		ui.Start();
		// A minute bounds a run that stalls on a dialog no step answers.
		Assert.True(ui.Join(60000));
		return window;
	}

	[Fact]
	public void StartOpensTheWindowWithItsGreetingIconAndButtons()
	{
		MainUI window = Drive(null);
		Assert.Equal("Text2Audio", window.Text);
		Assert.Equal(Environment.UserName + ", the text that will be converted goes here.", window.aText.Text);
		Assert.NotNull(window.Icon);
		Assert.Equal(Buttons, window.Controls.OfType<Button>().Select(b => b.Text));
	}

	[Fact]
	public void BrowseOffersTextFilesLoadsTheChosenOneAndCancelLeavesTheText()
	{
		string file = Path.Combine(Path.GetTempPath(), "t2a-browse.txt");
		File.WriteAllText(file, "Loaded \"text\"\nover two lines.");
		Assert.Equal("Loaded \"text\"\nover two lines.", Drive(null, "Browse", "Open " + file).aText.Text);
		Assert.Equal("kept", Drive("kept", "Browse", "Cancel").aText.Text);
		Assert.Equal(new object[] { "Text files (*.txt)", "Text files (*.txt)" }, types);
	}

	[Fact]
	public void ClearEmptiesTheTextArea()
	{
		Assert.Equal("", Drive(null, "Clear").aText.Text);
	}

	[Fact]
	public void AboutShowsItsBox()
	{
		Drive(null, "About", "OK");
		Assert.Equal(new string[] { "Text2Audio" }, titles);
	}

	[Fact]
	public void ExitAsksFirstAndEndsOnlyOnYes()
	{
		Drive(null, "Exit", "No");
		Assert.True(open);
		Drive(null, "Exit", "Yes");
		Assert.False(open);
		Assert.Equal(new string[] { "Text2Audio", "Text2Audio" }, titles);
	}

	[Fact]
	public void SpeakPlaysTheTextOnTheDefaultAudioDevice()
	{
		string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "t2a-home")).FullName;
		string spoken = Path.Combine(home, "spoken.raw");
		File.Delete(spoken);
		// Under this HOME, ALSA's default device writes its samples to a raw file, so the test can
		// tell that sound was played from the file's size.
		File.WriteAllText(Path.Combine(home, ".asoundrc"), "pcm.!default { type file; slave { pcm \"null\" } file \""
			+ spoken + "\" format \"raw\" truncate false }");
		Environment.SetEnvironmentVariable("HOME", home);
		Drive("Hello there.\nA second line.", "Speak");
		Assert.True(new FileInfo(spoken).Length > 0);
	}

	[Fact]
	public void ConvertWritesAWaveFileThatGrowsWithTheTextAndCancelWritesNone()
	{
		string[] wav = new string[3];
		for (int i = 0; i < 3; i++)
			File.Delete(wav[i] = Path.Combine(Path.GetTempPath(), "t2a-" + i + ".wav"));
		Drive("One.", "Convert", "Save " + wav[0], "OK");
		Drive("One. And a good many more words after that one.", "Convert", "Save " + wav[1], "OK");
		// The name is typed but Cancel is clicked, so no file should appear.
		Drive("One.", "Convert", "Cancel " + wav[2]);
		Assert.Equal(new string[] { "Save to a wave file", "Text2Audio", "Save to a wave file", "Text2Audio", "Save to a wave file" }, titles);
		byte[] head = File.ReadAllBytes(wav[0]);
		Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(head, 0, 4));
		Assert.Equal("WAVE", System.Text.Encoding.ASCII.GetString(head, 8, 4));
		Assert.True(new FileInfo(wav[1]).Length > head.Length);
		Assert.False(File.Exists(wav[2]));
	}

	[Fact]
	public void ConvertToAFileThatCannotBeWrittenSaysSomethingWentWrong()
	{
		// /proc refuses new files, so the save should bring up a second box.
		Drive("One.", "Convert", "Save /proc/t2a.wav", "OK");
		Assert.Equal(new string[] { "Save to a wave file", "" }, titles);
	}

	[Fact]
	public void HelpDocumentStandsBesideTheProgramAndNamesTheButtons()
	{
		Assert.True(File.Exists("Text2Audio.exe"));
		string help = File.ReadAllText("index.html");
		foreach (string button in Buttons)
			Assert.Contains(button + ":", help);
	}
}
