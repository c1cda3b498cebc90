/*
 * Handlers for the window's file, help and appearance commands, pairing each Executed handler with
 * a CanExecute handler that mostly disables the action while TTSBInfo.IsPlay is set. File actions
 * go to the shared MenuPart.Instance, which owns the dialogs, reading, writing and the recent-file
 * menu. The handlers here read and reset the static state in TTSBCfg and TTSBInfo. The other
 * commands are built lazily as RelayCommand objects and cached in private fields, so each getter
 * returns the same instance every time.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TextToSpeechBox
{
    public class MenuMain
    {
        /// <summary>
        /// Asks for confirmation in both branches: a Yes/No prompt when the text has unsaved edits,
        /// otherwise an OK/Cancel prompt to clear. Either refusal returns with nothing changed.
        /// </summary>
        public void New(object sender, ExecutedRoutedEventArgs e)
        {
            if (TTSBInfo.IsModify)
            {
                if (MessageBox.Show(Properties.Resources.MsgBox_IsModify, "Text Changed", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                {
                    return;
                }
            }
            else
            {
                if (MessageBox.Show(Properties.Resources.MsgBox_TextClear, "Text Clear", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                {
                    return;
                }
            }
            // After clearing, the document has no path and no pending edits. The shared encoding
            // goes back to UTF-8, so the next save does not reuse the encoding of a previously
            // opened file.
            MW.uc01.TB01.Clear();
            TTSBCfg.FilePath = null;
            TTSBInfo.IsModify = false;
            MenuPart.encoding = System.Text.Encoding.UTF8;
        }
        public void CanNew(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled while speech is playing, or when there is nothing to discard: no file path
            // and an empty text box.
            e.CanExecute = !((string.IsNullOrEmpty(TTSBCfg.FilePath) && string.IsNullOrEmpty(MW.uc01.TB01.Text)) || TTSBInfo.IsPlay);
        }

        public void Open(object sender, ExecutedRoutedEventArgs e)
        {
            MenuPart.Instance.FileOpenDLG();
        }

        public void CanOpen(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !TTSBInfo.IsPlay;
        }

        public void Save(object sender, ExecutedRoutedEventArgs e)
        {
            MenuPart.Instance.SaveFile(TTSBCfg.FilePath);
        }

        public void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save writes back to the current path, so it is only enabled once a path exists; new
            // text without a path has to go through Save As.
            e.CanExecute = !(string.IsNullOrEmpty(TTSBCfg.FilePath) || TTSBInfo.IsPlay);
        }

        public void SaveAs(object sender, ExecutedRoutedEventArgs e)
        {
            MenuPart.Instance.FileSaveDLG();
        }

        public void CanSaveAs(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same condition as CanNew, but the text box is reached by casting sender to
            // MainWindow, so this handler has to be bound where sender is the main window.
            e.CanExecute = !((string.IsNullOrEmpty(TTSBCfg.FilePath) && string.IsNullOrEmpty(((MainWindow)sender).uc01.TB01.Text)) || TTSBInfo.IsPlay);
        }

        public void Close(object sender, ExecutedRoutedEventArgs e)
        {
            MW.Close();
        }

        public void CanClose(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public ICommand RecentFile_Replace
        {
            get
            {
                return _recentFile_Replace ?? (_recentFile_Replace = new RelayCommand(
                    (() =>
                    {

                    }),
                    () => TTSBCfg.RecentFileList?.Count > 0 && !TTSBInfo.IsPlay));
            }
        }
        private ICommand _recentFile_Replace;
        /// <summary>
        /// Captured once at construction from Application.Current.MainWindow, so instances must be
        /// created after the main window has been assigned.
        /// </summary>
        private MainWindow MW = (MainWindow)Application.Current.MainWindow;

        public ICommand ColorSelect
        {
            get
            {
                return _colorSelect ?? (_colorSelect = new RelayCommand<string>(
                    (param =>
                    {
                        SelectBrush.Current.ChangeStyleColor(param);
                        // The pause button's foreground becomes black for the "None" style and
                        // white for any other style. It is left unchanged while the pause menu
                        // item is drawn in yellow.
                        if (MW.MenuPause.Foreground != System.Windows.Media.Brushes.Yellow)
                            MW.uc01.BTN_PUS.Foreground = param == "None" ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.White;
                    }),
                    param => true));
            }
        }
        private ICommand _colorSelect;

        public void Help(object sender, ExecutedRoutedEventArgs e)
        {
            // The help page is looked up under TTSBCfg.CurDir. If the file exists, its path is
            // passed to Process.Start, and any launch error is shown as a message instead of
            // propagating.
            if (System.IO.File.Exists($@"{TTSBCfg.CurDir}\help\index.html"))
                try
                {
                    System.Diagnostics.Process.Start($@"{TTSBCfg.CurDir}\help\index.html");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "HELP Files - Open", MessageBoxButton.OK, MessageBoxImage.Information);

                }
            else
                MessageBox.Show(Properties.Resources.MesBox_Help_Missing + "\n" + TTSBCfg.CurDir, "HELP", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        public void CanHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        public ICommand VerInfo
        {
            get
            {
                return _verInfo ?? (_verInfo = new RelayCommand(
                    (() =>
                    {
                        MessageBox.Show(MenuPart.Instance.VerInfo(), Properties.Resources.Menu_Help_Ver);
                    }),
                    () => true));
            }
        }
        private ICommand _verInfo;
    }

}
