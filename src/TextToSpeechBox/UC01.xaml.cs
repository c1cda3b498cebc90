/*
 * A text-box user control that binds the Play, Pause and Stop media commands to a UC01Main view
 * model and follows speech progress. SpeechLine changes from the view model are copied into
 * LineChanged, whose setter highlights the line being spoken. At -1 it releases the read-only lock
 * instead. Any edit to the text sets the global modified flag.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace TextToSpeechBox
{
  public partial class UC01 : UserControl
  {
    private UC01Main uC01Main;

    /// <summary>
    /// -1 means no line is currently being spoken.
    /// </summary>
    private int _lineChanged = -1;

    public UC01()
    {
      InitializeComponent();

      DataContext = uC01Main = new UC01Main() ;

      STT();
    }

    private void STT()
    {
      CommandBindings.Add(new CommandBinding(MediaCommands.Play, uC01Main.Start, uC01Main.CanStart));
      CommandBindings.Add(new CommandBinding(MediaCommands.Pause, uC01Main.Pause, uC01Main.CanPause));
      CommandBindings.Add(new CommandBinding(MediaCommands.Stop, uC01Main.Stop, uC01Main.CanStop));


      uC01Main.PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == "SpeechLine")
        { LineChanged = uC01Main.SpeechLine; }
      };

      TB01.TextChanged += (sender, args) =>
      {
        // 编辑文本框TB01(编辑: 加载文件, 清空文本, MRU菜单点击加载) 时编辑标识符发生变化
        if (!TTSBInfo.IsModify) { TTSBInfo.IsModify = true; }
      };
    }

    /// <summary>
    /// Whole-text reading with a line of 0 or more selects and scrolls to that line. Whole-text
    /// reading at -1 unlocks the box and clears the selection. Selection reading at -1 only
    /// unlocks.
    /// </summary>
    private void SelText()
    {
      // 朗诵非选定文本时，选中当前朗诵行并滚动到该行
      if (!uC01Main.IsSelTxt && LineChanged > -1) 
      {
        TB01.Select(TB01.GetCharacterIndexFromLineIndex(LineChanged), 
                    TB01.GetLineLength(LineChanged));
        TB01.ScrollToLine(LineChanged);
      }

      // 朗诵播放操作时(朗诵非选定文本)，后台播放完毕，锁定的文本编辑已广播放开
      if (!uC01Main.IsSelTxt && LineChanged == -1)
      {  
        TB01.IsReadOnly = false;

        TB01.Select(0, 0); // 反选可选文本, 如操作MenuStop.Command菜单停止进程
      }

      // 朗诵选定文本时，文本编辑放开 
      if (uC01Main.IsSelTxt && LineChanged == -1)
      { TB01.IsReadOnly = false; }

      TB01.Focus(); // 执行从UC01发出的相关命令时，焦点转移回文本框TB01(朗诵进度, 选定文本长度, 滚动条位置)
    }

    public int LineChanged
    {
      set
      {
        if (_lineChanged != value)
        { 
          // SelText runs only on an actual change, so repeated reports of the same line do not
          // reselect it.
          _lineChanged = value; SelText();
        }
      }
      get { return _lineChanged; }
    } 
  }
}
