/*
 * Static application settings and current-file state shared across the program. FilePath and
 * FileName raise StaticPropertyChanged, the event name WPF watches to refresh bindings to static
 * properties. Setting FilePath also derives FileName from it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace TextToSpeechBox
{
    class TTSBCfg
    {
        private static string _filePath;
        private static string _fileName;
        private static readonly PropertyChangedEventArgs FilePathPropertyEventArgs = new PropertyChangedEventArgs("FilePath");
        private static readonly PropertyChangedEventArgs FileNamePropertyEventArgs = new PropertyChangedEventArgs("FileName");
        public static List<string> RecentFileList { get; set; } = new List<string>();
        public static string STYLE_COLOR { get; set; } = "None";
        public static string CurDir = "";
        public static bool HasUiutlDll = false;

        public static event PropertyChangedEventHandler StaticPropertyChanged;
        public static string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // Equal values return early, so no notification fires when the same value is
                // assigned again.
                if (value == _filePath)
                {
                    return;
                }
                _filePath = value;
                // Path.GetFileName keeps only the last segment, so C:\docs\a.txt gives a.txt; a
                // null path gives a null name.
                FileName = Path.GetFileName(value);
                StaticPropertyChanged?.Invoke(null, FilePathPropertyEventArgs);
            }
        }
        public static string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (value == _fileName)
                {
                    return;
                }
                _fileName = value;
                StaticPropertyChanged?.Invoke(null, FileNamePropertyEventArgs);
            }
        }
    }
}
