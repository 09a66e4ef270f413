// Stand-in for SAPI 5's SpeechLib COM interop library, which Windows alone has.
// It holds only what Text2Audio calls, and hands the voice's work to Debian's espeak-ng,
// which speaks on the default audio device or writes the wave file.
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SpeechLib
{
	public enum SpeechVoiceSpeakFlags { SVSFDefault = 0, SVSFlagsAsync = 1 }

	public enum SpeechStreamFileMode { SSFMCreateForWrite = 3 }

	public interface SpFileStream
	{
		void Open(string FileName, SpeechStreamFileMode FileMode, bool DoEvents);
		void Close();
	}

	// A wave file that the voice writes into
	public class SpFileStreamClass : SpFileStream
	{
		internal string FileName;

		// SSFMCreateForWrite creates the file, so a path that can't be written fails here
		public void Open(string FileName, SpeechStreamFileMode FileMode, bool DoEvents)
		{
			File.Create(FileName).Close();
			this.FileName = FileName;
		} // end Open()

		/// <summary>
		/// Does nothing in this stub, whereas SAPI's Close closes the file stream.
		/// </summary>
		public void Close()
		{
		} // end Close()
	}

	public class SpVoiceClass
	{
		private Process espeak;

		// Where the voice goes: null for the default audio device
		public SpFileStream AudioOutputStream { get; set; }

		// Hands the text to espeak-ng on its standard input;
		// SVSFlagsAsync returns at once, else when the speech is done
		public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
		{
			ProcessStartInfo info = new ProcessStartInfo("espeak-ng", "--stdin -b 1");
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			if (AudioOutputStream != null)
				info.Arguments += " -w \"" + ((SpFileStreamClass)AudioOutputStream).FileName + "\"";

			espeak = Process.Start(info);
			byte[] bytes = Encoding.UTF8.GetBytes(Text);
			espeak.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
			espeak.StandardInput.Close();

			if (Flags != SpeechVoiceSpeakFlags.SVSFlagsAsync)
				WaitUntilDone(-1);
			return 1;
		} // end Speak()

		// Waits for the speech to end; -1 (Timeout.Infinite) waits for ever
		public bool WaitUntilDone(int msTimeout)
		{
			return espeak.WaitForExit(msTimeout);
		} // end WaitUntilDone()
	}
}
