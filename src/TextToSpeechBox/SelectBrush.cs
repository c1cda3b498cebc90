/*
 * Switches the application's colour theme by merging a style dictionary from the uiutl assembly,
 * then records the chosen name in TTSBCfg.STYLE_COLOR.
 */
using System;
using System.Windows;

namespace TextToSpeechBox
{
    internal class SelectBrush
    {
        private SelectBrush()
        {
        }

        public static SelectBrush Current { get; } = new SelectBrush();

        public void ChangeStyleColor(string BrushName)
        {
            var newValue = new ResourceDictionary();
            // Each call merges another dictionary. Resource lookup favours the dictionaries merged
            // later, so the newest theme overrides the ones added before it.
            Application.Current.Resources.MergedDictionaries.Add(newValue);
            string source;
            switch (BrushName)
            {
                case "Blue":
                    source = "BrushBlue";
                    break;
                case "Green":
                    source = "BrushGreen";
                    break;
                case "Orange":
                    source = "BrushOrange";
                    break;
                case "Purple":
                    source = "BrushPurple";
                    break;
                case "SkyBlue":
                    source = "BrushSkyBlue";
                    break;
                case "Red":
                    source = "BrushRed";
                    break;
                case "Yellow":
                    source = "BrushYellow";
                    break;
                // Unrecognised names, including null, fall through to the "None" style.
                case "None":
                default:
                    source = "BrushNone";
                    break;
            }
            try
            {
                newValue.Source = new Uri($"pack://application:,,,/uiutl;component/Styles/{source}.xaml", UriKind.RelativeOrAbsolute);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Component - Style", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // Recorded even when loading the style fails, because the catch above only shows a
            // message.
            TTSBCfg.STYLE_COLOR = BrushName;
        }
    }
}
