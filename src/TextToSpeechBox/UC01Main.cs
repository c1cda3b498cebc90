/*
 * The view model behind UC01, which drives speech through one TTSBPart instance. The constructor
 * loads the installed voices and relays TTSBPart's SpeakState and SpeakLine into Speak_State and
 * SpeechLine. Start checks that both voices are chosen, locks the text box, and speaks either the
 * selection or, passing null, the whole text from the caret's line. Speak_State is mapped to a
 * pause-button color, and BtnPColor paints that color directly onto the main window's menu item
 * and button.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;


namespace TextToSpeechBox
{
  public class UC01Main : INotifyPropertyChanged
  {
    TTSBPart tTSBPart;
    /// <summary>
    /// Set by Start and read by UC01.SelText to tell selection reading from whole-text reading.
    /// </summary>
    public bool IsSelTxt;

    /// <summary>
    /// Holds the application's main window so BtnPColor can reach MenuPause and uc01.BTN_PUS.
    /// </summary>
    MainWindow MW = (MainWindow)Application.Current.MainWindow;

    public UC01Main()
    {
      tTSBPart = new TTSBPart();

      tTSBPart.GetVoices();
      Voices = tTSBPart.VList;

      tTSBPart.PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == "SpeakState")    // 朗诵状态监测
        { Speak_State = tTSBPart.SpeakState; }

        if (e.PropertyName == "SpeakLine")     // 朗诵时监测行
        { SpeechLine = tTSBPart.SpeakLine; }

        // Changes in speech state do not come from user input, so command enablement is forced to
        // re-evaluate here.
        CommandManager.InvalidateRequerySuggested();
      };
    }

    private ICollection<VoiceInfo> _voices;          // 发现朗诵者
    public ICollection<VoiceInfo> Voices
    {
      set
      {
        if (_voices != value)
        {
          _voices = value;
        }  
      }
      get { return _voices; }
    }

    public void Start(object sender, ExecutedRoutedEventArgs e)
    {
      // The sender is the UC01 instance, because these handlers are registered on UC01's
      // CommandBindings.
      UC01 U01 = sender as UC01;


      if (U01.CBoxVSelHW.Text == "") { MessageBox.Show(Properties.Resources.MsgBox_SelVoiceH, "Select Voice", 
                                                       MessageBoxButton.OK, MessageBoxImage.Asterisk); return; }
      if (U01.CBoxVSelFW.Text == "") { MessageBox.Show(Properties.Resources.MsgBox_SelVoiceZ, "Select Voice", 
                                                       MessageBoxButton.OK, MessageBoxImage.Asterisk); return; }


      // With no selection, the whole text is read and the view jumps to the top.
      if (U01.TB01.SelectedText != "") { IsSelTxt = true; }
      else { IsSelTxt = false; U01.TB01.ScrollToLine(0); }
      U01.TB01.Focus(); 

      TTSBInfo.IsPlay = true; U01.TB01.IsReadOnly = true;

      // The caret's line index is passed as the starting line.
      int i = U01.TB01.GetLineIndexFromCharacterIndex(U01.TB01.CaretIndex); // 播放点在第几行

      tTSBPart.SpeechText(U01.TB01.SelectedText != "" ? U01.TB01.SelectedText : null,
                          U01.CBoxVSelHW.Text, U01.CBoxVSelFW.Text, i, U01.TB01);
    }
    public void CanStart(object sender, CanExecuteRoutedEventArgs e)
    {
      UC01 U01 = sender as UC01;
      string strm = (U01.TB01.SelectedText!= "" ? U01.TB01.SelectedText : U01.TB01.Text);

      // Example: for empty text, or while Speak_State is non-null, Play stays disabled.
      e.CanExecute = strm != "" && Speak_State == null;
    }

    public void Pause(object sender, ExecutedRoutedEventArgs e)
    {
      tTSBPart.SpeakPause();
    }
    public void CanPause(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Speak_State == "Speaking" || Speak_State == "Paused";
    }

    public void Stop(object sender, ExecutedRoutedEventArgs e)
    {
      UC01 U01 = sender as UC01;

      tTSBPart.SpeakStop();
      TTSBInfo.IsPlay = false;
      // The text box is unlocked here as well, not only through SelText's -1 line.
      U01.TB01.IsReadOnly = false;
    }
    public void CanStop(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Speak_State == "Speaking" || Speak_State == "Paused";
    }


    public event PropertyChangedEventHandler PropertyChanged;
    private void RaisePropertyChanged([CallerMemberName]string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// MenuPause turns Yellow only for "Yellow" and Black otherwise. The button maps "Yellow",
    /// "White" and "Gray", and any other string, including "black", falls to Black.
    /// </summary>
    private string _btnPColor = "Black";
    public string BtnPColor             // 暂停按钮状态控制(前/后并激) 连接软光标属性/暂停菜单属性
    {
      set
      {
        if (_btnPColor != value)
        {
          _btnPColor = value;

          RaisePropertyChanged("BtnPColor");

          
          MW.MenuPause.Foreground = value == "Yellow" ? Brushes.Yellow : Brushes.Black;

          switch (value)
          {
            case "Yellow": MW.uc01.BTN_PUS.Foreground = Brushes.Yellow; break;
            case "White" : MW.uc01.BTN_PUS.Foreground = Brushes.White; break;
            case "Gray" : MW.uc01.BTN_PUS.Foreground = Brushes.Gray; break;
            default : MW.uc01.BTN_PUS.Foreground = Brushes.Black; break;
          }    
        }   
      }
      get { return _btnPColor; }
    }  

    private string _speakState;           // 主要状态控制
    public string Speak_State         
    {
      set
      {
        if (_speakState != value)
        {
          _speakState = value;

          // Example: "Speaking" with STYLE_COLOR "None" sets "black", which gives a Black button.
          // Any other state, including null, with no uiutl.dll and "None" sets "Gray".
          switch (value)
          {
            case "Speaking":
              BtnPColor = TTSBCfg.STYLE_COLOR != "None" ? "White" : "black"; break;

            case "Paused"  : BtnPColor = "Yellow"; break;

            default        : 
              if (TTSBCfg.HasUiutlDll)
              { BtnPColor = TTSBCfg.STYLE_COLOR == "None" ? "black" : "White"; }
                                                                   else
              { BtnPColor = TTSBCfg.STYLE_COLOR == "None" ? "Gray" : "White"; }
              break;
          }
        }
      }
      get { return _speakState; }
    }


    /// <summary>
    /// Starts at -1, and each change is raised so UC01 can follow the spoken line.
    /// </summary>
    private int _speechLine = -1;        // 实现朗诵进度
    public int SpeechLine
    {
      set
      {
        if (_speechLine != value)
        {
          _speechLine = value;

          RaisePropertyChanged("SpeechLine");
        }
      }
      get { return _speechLine; }
    }

    private int _speechVol;
    public int SpeechVol
    {
      set
      {
        if (_speechVol != value)
        {
          // The value is forwarded only on change. Because the field starts at 0, setting 0 first
          // does not call SynthesVolume.
          _speechVol = value; tTSBPart.SynthesVolume(_speechVol);
        }
      }
      get { return _speechVol; }
    }

    private int _speechRate;
    public int SpeechRate
    {
      set
      {
        if (_speechRate != value)
        {
          // The same rule applies here: a first value of 0 does not reach SynthesRate.
          _speechRate = value; tTSBPart.SynthesRate(_speechRate);
        }
      }
      get { return _speechRate; }
    }
  }
}
