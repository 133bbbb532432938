// Stand-in for System.Speech.Synthesis.SpeechSynthesizer, which is Windows only:
// Speak hands the text to espeak-ng and waits until it has been spoken.
using System.Diagnostics;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer : IDisposable
    {
        public void Speak(string textToSpeak)
        {
            ProcessStartInfo psi = new ProcessStartInfo("espeak-ng", "--stdin");
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            using (Process espeak = Process.Start(psi))
            {
                espeak.StandardInput.Write(textToSpeak);
                espeak.StandardInput.Close();
                espeak.WaitForExit();
            }
        }

        public void Dispose()
        {
            // Each Speak has ended its espeak-ng process, so nothing is left to free.
        }
    }
}
