/*
 * Builds the main window and its lifetime around a TTSBMain view model. The constructor wires the
 * standard file and help commands to a MenuMain handler and migrates user settings when no roaming
 * config file exists. If uiutl.dll is present, it merges that assembly's window style; otherwise
 * it records "None" as the style color. It also accepts exactly one dropped file. On Loaded, it
 * fixes the working directory, restores the recent-file list, and opens a command-line file or the
 * most recent one. It also restores the voice, volume and rate controls. Closing may be cancelled
 * over unsaved edits, and otherwise writes those values back to settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Configuration;
using System.IO;

namespace TextToSpeechBox
{
  public partial class MainWindow : Window
  {
    private TTSBMain tTSBMain;

    public MainWindow()
    {
      InitializeComponent();

      // The same instance is kept in the field and used as the binding source for the whole
      // window.
      DataContext = tTSBMain = new TTSBMain();

      MWndSttUp();
    }

    private void MWndSttUp()
    {
      // A single MenuMain instance supplies both the Executed and CanExecute handlers for all six
      // commands.
      MenuMain mMain = new MenuMain();      

      CommandBindings.Add(new CommandBinding(ApplicationCommands.New, mMain.New,     mMain.CanNew));
      CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, mMain.Open,   mMain.CanOpen));
      CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, mMain.Save,   mMain.CanSave));
      CommandBindings.Add(new CommandBinding(ApplicationCommands.SaveAs, mMain.SaveAs, mMain.CanSaveAs));
      CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, mMain.Close, mMain.CanClose));
      CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, mMain.Help, mMain.CanHelp));


      try
      {
        // A missing roaming user config file is taken as the signal to pull settings forward with
        // Upgrade before they are read.
        if (!File.Exists(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming).FilePath))
        { 
          Properties.Settings.Default.Upgrade();  

          TTSBCfg.STYLE_COLOR = Properties.Settings.Default.STYLE_COLOR;
        }
      }
      catch (Exception ex)
      { MessageBox.Show(ex.Message, "Upgrade Configuration", MessageBoxButton.OK, MessageBoxImage.Exclamation); }


      // The relative path is resolved against the process's current directory. MWindow_Loaded only
      // sets that directory to the executable's folder later.
      if (File.Exists("uiutl.dll"))
      {
        // The color is read from settings again here, so it applies whether or not the upgrade
        // branch ran.
        TTSBCfg.STYLE_COLOR = Properties.Settings.Default.STYLE_COLOR;   
        TTSBCfg.HasUiutlDll = true;

        try
        {   
          // The pack URI loads WindowStyle.xaml from the uiutl assembly. Merging it into the
          // application resources lets FindResource see "WndStyle" next.
          ResourceDictionary RD = new ResourceDictionary()
          { Source = new Uri(@"pack://application:,,,/uiutl;component/UI/WindowStyle.xaml", 
                                                            UriKind.RelativeOrAbsolute)
          };
          Application.Current.Resources.MergedDictionaries.Add(RD);

          // FindResource throws if the key is absent, which the catch below reports. If the
          // resource is not a Style, the as-cast gives null and the window style is cleared.
          Style = Application.Current.FindResource("WndStyle") as Style;  


          MenuStyle.Visibility = Visibility.Visible;
          SelectBrush.Current.ChangeStyleColor(TTSBCfg.STYLE_COLOR);

          RszGrip.Visibility = Visibility.Visible;
          RszGrip.Margin = new Thickness() { Right = 2.5, Bottom = -6 };
        }
        catch (Exception ex)
        { MessageBox.Show(ex.Message, "Text To Speech Box - UIUTL", MessageBoxButton.OK, MessageBoxImage.Exclamation); }  
      }         
      else
      {
        // The "None" sentinel and the HasUiutlDll flag are read later by UC01Main.Speak_State to
        // choose the pause-button colors.
        TTSBCfg.STYLE_COLOR = "None"; TTSBCfg.HasUiutlDll = false;    
      }


      // Only a drag carrying exactly one path that File.Exists accepts shows the Copy effect. Two
      // files or a folder get None. Marking the event Handled keeps the chosen effect from being
      // overridden.
      PreviewDragOver += (s, e) =>
      {                   
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
          List<string> ls = (e.Data.GetData(DataFormats.FileDrop) as string[]).ToList();

          if (ls.Count == 1 && File.Exists(ls[0])) // 拖放单一文件
          {
            e.Effects = DragDropEffects.Copy; e.Handled = true;
          }
          else
          { e.Effects = DragDropEffects.None; e.Handled = true; return; }

        }   
      };

      // Only the first dropped path is opened, matching the single-file rule enforced during
      // drag-over. Any exception from FileOpen is shown instead of propagating.
      Drop += (s, e) =>
      {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
          string[] sp = (string[])(e.Data.GetData(DataFormats.FileDrop));

          try
          { MenuPart.Instance.FileOpen(sp[0]); }  // 单一文件读取

          catch (Exception ex)
          { MessageBox.Show(ex.Message, "TextBox - File Drag&Drop", MessageBoxButton.OK, MessageBoxImage.Exclamation); }
        }        
      };


      Loaded += MWindow_Loaded;
      Closing += MWindow_Closing;
    }

    private void MWindow_Loaded(object sender, RoutedEventArgs e)
    {
      string[] args = Environment.GetCommandLineArgs();                 // 获取命令行执行实参

      // args[0] is the executable's own path, so its directory becomes CurDir.
      TTSBCfg.CurDir = Path.GetDirectoryName(args[0]);                  // 获取当前路径

      // This makes later relative paths resolve next to the executable.
      Directory.SetCurrentDirectory(TTSBCfg.CurDir);                    // 设置当前路径(for link file)

      // A null saved list leaves the existing TTSBCfg.RecentFileList untouched.
      if (Properties.Settings.Default.RecentFileList != null)           // 调用MRU经历的资源
      { TTSBCfg.RecentFileList = Properties.Settings.Default.RecentFileList; }


      // A second argument, such as a file passed by the shell, is opened if it exists; a missing
      // path is silently ignored.
      if (args.Length > 1)
      {
        string stm = args[1];                                           // 加载文件
        if (File.Exists(stm))
        { MenuPart.Instance.FileOpen(stm); }
      }
      else
      {
        // With a null list, the ?. yields a null count, the comparison is false, and nothing is
        // loaded.
        if (TTSBCfg.RecentFileList?.Count > 0)                          // FileOpen启动后续菜单加载（MRU）?默认加载
        { MenuPart.Instance.ReplaceRFItem(TTSBCfg.RecentFileList[0]); } 
      }
      
      // An empty saved voice leaves the combo box with its own default.
      if (Properties.Settings.Default.HWVoice != "") { uc01.CBoxVSelHW.Text = Properties.Settings.Default.HWVoice;  }  
      if (Properties.Settings.Default.FWVoice != "") { uc01.CBoxVSelFW.Text = Properties.Settings.Default.FWVoice;  }   
      uc01.SldVol.Value  = Properties.Settings.Default.SpcVol;
      uc01.SldRate.Value = Properties.Settings.Default.SpcRate;
    }

    /// <summary>
    /// Answering No cancels the close and returns before any settings are written, so the stored
    /// values stay as they were.
    /// </summary>
    private void MWindow_Closing(object sender, CancelEventArgs e)
    {
      // 文本框编辑后，有必需提示存盘
      if (TTSBInfo.IsModify) 
      { if (MessageBox.Show(Properties.Resources.MsgBox_IsModify_Quit, "Quit", 
                                MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No) 
          { e.Cancel = true; return; }
      }

      Properties.Settings.Default.STYLE_COLOR = TTSBCfg.STYLE_COLOR;  // 软件退出后，保存STYLE_COLOR状态
      // Empty voice text does not overwrite a previously saved voice.
      if (uc01.CBoxVSelHW.Text != "")
      { Properties.Settings.Default.HWVoice = uc01.CBoxVSelHW.Text; }
      if (uc01.CBoxVSelFW.Text != "")
      { Properties.Settings.Default.FWVoice = uc01.CBoxVSelFW.Text; }
      Properties.Settings.Default.SpcVol = uc01.SldVol.Value;
      Properties.Settings.Default.SpcRate = uc01.SldRate.Value;

      Properties.Settings.Default.RecentFileList = TTSBCfg.RecentFileList;
      // One Save call persists the style color, voices, volume, rate and recent-file list
      // together.
      Properties.Settings.Default.Save();
    }
  }
}
