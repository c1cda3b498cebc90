/*
 * Speaks text line by line with System.Speech, using a new synthesizer for each line. SpeechText
 * splits the selection or the whole text box into lines and calls TextSpeak. TextSpeak skips blank
 * lines, picks a voice, starts asynchronous speech and, on completion, calls itself for the next
 * line. SpeakState and SpeakLine raise PropertyChanged for bindings, and TTSBInfo.LineInfo shows
 * progress such as "2 / 5". SpeakPause and SpeakStop act on the synthesizer of the current line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace TextToSpeechBox
{
    public class TTSBPart : INotifyPropertyChanged
    {
        /// <summary>
        /// GetVoices appends to this list without clearing it first.
        /// </summary>
        public ICollection<VoiceInfo> VList { get; private set; } = new List<VoiceInfo>();
        private SpeechSynthesizer Synthesizer;
        private List<string> StrList;
        private int SpeakVol;
        private int SpeakRate;

        public void GetVoices()
        {
            using (SpeechSynthesizer synth = new SpeechSynthesizer())
            {
                foreach (var v in synth.GetInstalledVoices())
                {
                    VList.Add(new VoiceInfo()
                    {
                        Name = v.VoiceInfo.Name,
                        Description = v.VoiceInfo.Description,
                        Gender = v.VoiceInfo.Gender.ToString()
                    });
                }
            }
        }

        /// <summary>
        /// With a blank selection, the whole text box is spoken starting at line LNNum, and that
        /// line is highlighted. Otherwise only the selection is spoken, starting from its first
        /// line.
        /// </summary>
        public void SpeechText(string SelTxt, string HKVoice, string ZKVoice, int LNNum = 0, TextBox TBox = null)
        {
            // Splitting on Environment.NewLine keeps empty entries, so "a\r\n\r\nb" gives three
            // lines with a blank one in the middle.
            string[] strSeparator = new string[] { Environment.NewLine };
            StrList = new List<string>();
            if (string.IsNullOrWhiteSpace(SelTxt))
            {
                StrList = TBox.Text.Split(strSeparator, StringSplitOptions.None).ToList();
                TBox?.Select(TBox.GetCharacterIndexFromLineIndex(LNNum), TBox.GetLineLength(LNNum));
            }
            else
            {
                StrList = SelTxt.Split(strSeparator, StringSplitOptions.None).ToList();
                LNNum = 0;
            }
            TextSpeak(LNNum, HKVoice, ZKVoice);
        }
        private void TextSpeak(int ln, string HKVoice, string ZKVoice)
        {
            // Advances past blank lines while a later line exists; for ["", " ", "Hi"] starting at
            // 0, ln ends at 2. If every remaining line is blank, it stops on the last one.
            while (string.IsNullOrWhiteSpace(StrList?[ln]) && StrList?.Count - 1 > ln)
                SpeakLine = ++ln;
            // Volume and rate are copied onto each new synthesizer, so changes from SynthesVolume
            // and SynthesRate take effect from the next line spoken.
            Synthesizer = new SpeechSynthesizer();
            Synthesizer.Volume = SpeakVol;
            Synthesizer.Rate = SpeakRate;
            // The ZK voice is chosen when the line has any character outside U+0001–U+007E and
            // U+00A1–U+00DF; "café" qualifies because of é, while "Hello" uses the HK voice. A
            // failed selection only shows a message, and speaking goes on with the synthesizer's
            // current voice.
            if (Regex.Match(StrList[ln], "[^\x01-\x7E\xA1-\xDF]").Success)
                try
                {
                    Synthesizer.SelectVoice(ZKVoice);
                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message, "Select Voice - ZK", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            else
                try
                {
                    Synthesizer.SelectVoice(HKVoice);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Select Voice - HK", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            try
            {
                Synthesizer.SpeakAsync(StrList[ln]);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "SpeakAsync", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // Progress is shown one-based, so index 1 of 5 lines reads "2 / 5".
            TTSBInfo.LineInfo = $"{ln + 1} / {StrList.Count}";
            SpeakLine = ln;
            SpeakState = "Speaking";

            // On completion, the finished synthesizer is disposed. A null SpeakState, as set by
            // SpeakStop, ends the chain. Otherwise the next index is spoken, or, past the last
            // line, the state is reset and TTSBInfo.IsPlay is cleared.
            Synthesizer.SpeakCompleted += (s, arg) =>
            {
                Synthesizer.Dispose();
                if (SpeakState == null)
                    return;
                if (StrList.Count == ++ln)
                {
                    SpeakState = null;
                    SpeakLine = -1;
                    TTSBInfo.IsPlay = false;
                }
                else
                    TextSpeak(ln, HKVoice, ZKVoice);
            };
        }
        /// <summary>
        /// Copies the synthesizer's state name into SpeakState, such as "Paused" or "Speaking".
        /// </summary>
        private void IsState() => SpeakState = Synthesizer?.State.ToString();
        public void SpeakPause()
        {
            // Toggles: resumes when paused, otherwise pauses, then publishes the new state.
            if (Synthesizer.State == SynthesizerState.Paused)
            {
                Synthesizer.Resume();
                IsState();
            }
            else
            {
                Synthesizer.Pause();
                IsState();
            }
        }
        public void SpeakStop()
        {
            // Setting SpeakState to null also clears TTSBInfo.LineInfo through its setter, and a
            // SpeakLine of -1 marks that there is no current line.
            Synthesizer.SpeakAsyncCancelAll();
            Synthesizer.Dispose();
            SpeakState = null;
            SpeakLine = -1;
        }

        public void SynthesVolume(int vol) => SpeakVol = vol;

        public void SynthesRate(int rate) => SpeakRate = rate;

        public event PropertyChangedEventHandler PropertyChanged;

        private string _speakState;
        private int _speakLine;
        private void RaisePropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public string SpeakState
        {
            get
            {
                return _speakState;
            }
            set
            {
                if (_speakState == value)
                {
                    return;
                }
                _speakState = value;
                RaisePropertyChanged(nameof(SpeakState));
                // A null state means speech has ended, so the progress text is cleared.
                if (value == null)
                    TTSBInfo.LineInfo = "";
            }
        }
        public int SpeakLine
        {
            get
            {
                return _speakLine;
            }
            set
            {
                if (_speakLine == value)
                {
                    return;
                }
                _speakLine = value;
                RaisePropertyChanged(nameof(SpeakLine));
            }
        }
    }
}
