/*
 * Static flags and speaking-progress text shared by the menus and the speech code. Only LineInfo
 * raises StaticPropertyChanged, so changes to IsModify and IsPlay are not announced to bindings.
 */
using System.ComponentModel;

namespace TextToSpeechBox
{
    public class TTSBInfo
    {
        private static readonly PropertyChangedEventArgs LineInfoPropertyEventArgs = new PropertyChangedEventArgs("LineInfo");
        public static bool IsModify = false;
        public static bool IsPlay = false;
        private static string _lineInfo;
        public static event PropertyChangedEventHandler StaticPropertyChanged;
        public static string LineInfo
        {
            get
            {
                return _lineInfo;
            }
            set
            {
                if (_lineInfo == value)
                {
                    return;
                }
                _lineInfo = value;
                StaticPropertyChanged?.Invoke(null, LineInfoPropertyEventArgs);
            }
        }
    }
}
