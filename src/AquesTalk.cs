/*
 * Speaks fixed English phrases through System.Speech, creating and disposing a SpeechSynthesizer
 * for each call. Speak blocks until each phrase finishes, so phrases play in order. The static
 * methods use no state, while GuideTalk reads the instance's GuideText field.
 */
using System.Windows.Forms;
using System.Speech.Synthesis;

namespace FindSystem {
    public class AquesTalk {

        public static void GuideNext()
        {
            // 案内文登録タイプのテスト用

            // このメソッドの発音
            using (SpeechSynthesizer speech = new SpeechSynthesizer())
            {
                speech.Speak("Next bus stop on the display");
            }
        }

        public static void ArriveNext(string TalkText)
        {
            // このメソッドの発音
            using (SpeechSynthesizer speech = new SpeechSynthesizer())
            {
                speech.Speak("arrive soon");
                // The caller's text is spoken only after the fixed phrase has finished.
                speech.Speak(TalkText);
            }
        }

        public void GuideTalk()
        {
            // 案内文登録タイプのテスト用

            // このメソッドの発音
            using (SpeechSynthesizer speech = new SpeechSynthesizer())
            {
                speech.Speak("Next");
                // GuideText starts as null, so callers assign it before calling this method.
                speech.Speak(GuideText);
            }
        }

        public string ServiceText = null;
        public string GuideText = null;
        public string ArriveText = null;
        public int SpeachToken = 0;

    }
}
