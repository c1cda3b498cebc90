/*
 * Handles file input and output for the main text box, the recent-file submenu and the version
 * text, all through one shared instance. Opening runs FileOpenDLG, then FileOpen, then
 * ReadTextFile, which guesses the encoding and stores it in the static encoding field. SaveFile
 * later writes with that same encoding, and MenuMain.New resets it to UTF-8. A successful open and
 * a successful save both call ReplaceRFItem, set TTSBCfg.FilePath and clear TTSBInfo.IsModify.
 * ReplaceRFItem rebuilds the submenu, whose items call FileOpen again.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Threading;

namespace TextToSpeechBox
{
    internal class MenuPart
    {
        private MenuPart() { }
        public static MenuPart Instance { get; } = new MenuPart();
        private MainWindow MW = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Shared between reads and writes: the encoding detected for the last opened file is the
        /// one used when saving.
        /// </summary>
        public static Encoding encoding = Encoding.UTF8;

        public void FileOpenDLG()
        {
            var ofDLG = new OpenFileDialog();
            ofDLG.DefaultExt = ".txt";
            ofDLG.Filter = Properties.Resources.Dialog_Open_Filter;
            // Pre-fills the dialog with the current file name, or with a default resource name
            // when no file is loaded.
            ofDLG.FileName = string.IsNullOrWhiteSpace(TTSBCfg.FileName) ? Properties.Resources.Dialog_Save_FileName : TTSBCfg.FileName;
            if (ofDLG.ShowDialog() == true)
                FileOpen(ofDLG.FileName);
        }
        internal void FileOpen(string filepath)
        {
            // Refuses to replace the text during playback, then asks before discarding unsaved
            // edits. Both checks run for menu opens and recent-file opens alike.
            if (TTSBInfo.IsPlay)
            {
                MessageBox.Show(Properties.Resources.MsgBox_NotFileOpen, "Not File Open", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (TTSBInfo.IsModify)
            {
                if (MessageBox.Show(Properties.Resources.MsgBox_IsModify, "Text Changed", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                {
                    return;
                }
            }
            var text = ReadTextFile(filepath);
            // A null result means reading failed and a message was already shown, so the current
            // text, path and flags stay as they were.
            if (text == null)
                return;
            MW.uc01.TB01.Text = text;
            ReplaceRFItem(filepath);
            TTSBCfg.FilePath = filepath;
            // Cleared last, so the freshly loaded text counts as unmodified.
            TTSBInfo.IsModify = false;
        }
        private static string ReadTextFile(string path)
        {
            string buf = null;
            try
            {
                // Read and I/O errors are caught here and reported, so the overload below can
                // throw freely. The shared encoding only changes when reading succeeds.
                buf = ReadTextFile(path, out Encoding enc);
                encoding = enc;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "File Open", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return buf;

        }
        /// <summary>
        /// Detects the encoding by decoding the whole file with each candidate code page and
        /// keeping the text that needs the fewest UTF-8 bytes. Invalid bytes become the replacement
        /// string instead of throwing, which makes a wrong decoding longer. Ties keep the earlier
        /// candidate because the comparison is strict. For the bytes of "abc", UTF-8 and Shift-JIS
        /// both give 3 bytes, so UTF-8 wins, while UTF-16 pairs two bytes into one wide character
        /// plus a replacement for the odd byte and loses.
        /// </summary>
        private static string ReadTextFile(string path, out Encoding enc)
        {
            var replacement = new DecoderReplacementFallback("�");
            Func<int, Encoding> createEncoding = cp =>
            {
                // Encodings returned by GetEncoding are read-only, so a clone is needed before its
                // DecoderFallback can be set.
                var e = (Encoding)Encoding.GetEncoding(cp).Clone();
                e.DecoderFallback = replacement;
                return e;
            };
            int[] checkEncodingsCandidates = {
                65001, //UTF-8
                932,   //Shift-JIS
                1200,  //UTF-16 LE
                1201,  //UTF-16 BE
	            51932, //EUC-JP
            };

            var countMin = int.MaxValue;
            string strMin = null;
            enc = null;
            byte[] file = File.ReadAllBytes(path);
            foreach (var cp in checkEncodingsCandidates)
            {
                var e = createEncoding(cp);
                var str = e.GetString(file);
                var count = Encoding.UTF8.GetByteCount(str);
                if (count < countMin)
                {
                    countMin = count;
                    strMin = str;
                    enc = e;
                }
            }
            return strMin;
        }
        // SaveFileDialog ///////////////////////////////////////////////////////////////////
        public void FileSaveDLG()
        {
            var sfDLG = new SaveFileDialog();
            sfDLG.DefaultExt = ".txt";
            sfDLG.Filter = Properties.Resources.Dialog_Save_Filter;
            sfDLG.FileName = string.IsNullOrWhiteSpace(TTSBCfg.FileName) ? Properties.Resources.Dialog_Save_FileName : TTSBCfg.FileName;
            if (sfDLG.ShowDialog() == true)
                SaveFile(sfDLG.FileName);
        }
        /// <summary>
        /// On a write error the message is shown and the path, recent list and modified flag are
        /// left untouched. Only a successful write updates them.
        /// </summary>
        internal void SaveFile(string filepath)
        {
            try
            {
                File.WriteAllText(filepath, MW.uc01.TB01.Text, encoding);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "File Save", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            ReplaceRFItem(filepath);
            TTSBCfg.FilePath = filepath;
            TTSBInfo.IsModify = false;
        }

        /// <summary>
        /// Recently File - <MenuItem>
        /// </summary>
        ///
        public void ReplaceRFItem(string FilePath)
        {
            // Moves the path to the front of the list. Any existing copy is removed first, and the
            // path is inserted at index 0 only if the file still exists.
            if (TTSBCfg.RecentFileList?.IndexOf(FilePath) > -1)
                TTSBCfg.RecentFileList.Remove(FilePath);
            if (File.Exists(FilePath))
                TTSBCfg.RecentFileList?.Insert(0, FilePath);
            // Each call adds at most one entry, so removing index 12 keeps the list at 12 items or
            // fewer. With 12 already present, a new path makes 13 and the oldest entry is dropped.
            if (TTSBCfg.RecentFileList?.Count > 12)
                TTSBCfg.RecentFileList.RemoveAt(12);
            var delFileList = new List<string>();
            MenuItem RecentFile = MW.MRUList1;
            RecentFile.Items.Clear();
            // Rebuilds the submenu from scratch. The null-conditional count makes the loop skip
            // entirely when the list is null.
            for (int i = 0; i < TTSBCfg.RecentFileList?.Count; i++)
            {
                // Declared inside the loop, so each item's Click handler captures its own path
                // rather than the last value of the loop.
                var itemFPath = TTSBCfg.RecentFileList[i];
                if (File.Exists(itemFPath))
                {
                    try
                    {
                        MenuItem item = new MenuItem();
                        item.Header = itemFPath;
                        item.Click += (s, e) =>
                        {
                            FileOpen(itemFPath);
                        };
                        item.CommandParameter = itemFPath;
                        RecentFile.Items.Add(item);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Recent File", MessageBoxButton.OK, MessageBoxImage.Warning);

                    }
                }
                else
                    delFileList.Add(itemFPath);
            }
            RecentFile.Items.Add(new Separator());

            var subclear = new MenuItem();
            subclear.Header = Properties.Resources.Menu_File_RecentlyClear;
            Image image = new Image()
            {
                Source = new BitmapImage(new Uri("Assets\\DeleteList.png", UriKind.Relative)),
                Width = 16,
                Height = 16,
            };
            subclear.Icon = image;
            subclear.Click += (s, e) =>
            {
                TTSBCfg.RecentFileList.Clear();
            };
            RecentFile.Items.Add(subclear);
            // Missing files are removed after the loop, because removing them inside it would
            // shift the indexes being iterated.
            if (delFileList.Count > 0)
            {
                foreach (var itemFPath in delFileList)
                    TTSBCfg.RecentFileList.Remove(itemFPath);
            }
        }

        public string VerInfo()
        {
            var buf = new StringBuilder();
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // Version is read with a null-conditional, so a missing assembly version leaves the
            // line as just "Version : ".
            buf.Append(Properties.Resources.MesBox_Ver_Name + Environment.NewLine +
                       "Version : " + myAssembly.GetName().Version?.ToString() + Environment.NewLine + "\r\n");
            buf.Append(Properties.Resources.MesBox_Ver_ExePath + myAssembly.Location + Environment.NewLine + Environment.NewLine);
            if (Environment.Is64BitOperatingSystem)
                buf.Append("64bit OS / ");
            else
                buf.Append("32bit OS / ");
            if (Environment.Is64BitProcess)
                buf.Append(Properties.Resources.MesBox_Ver_Proc64 + Environment.NewLine);
            else
                buf.Append(Properties.Resources.MesBox_Ver_Proc32 + Environment.NewLine);
            buf.Append(Properties.Resources.MesBox_Ver_Culture + Thread.CurrentThread.CurrentCulture.DisplayName + Environment.NewLine);
            buf.Append(Properties.Resources.MesBox_Ver_PcName + Environment.MachineName + Environment.NewLine);
            buf.Append(Properties.Resources.MesBox_Ver_UserName + Environment.UserName + Environment.NewLine);
            return buf.ToString();

        }

    }
}
