/*
 * Installs process-wide handlers for three kinds of unhandled exceptions: those on non-UI threads,
 * those on the WPF dispatcher, and faults from tasks nobody observed. Each handler fills a
 * resource format string with the failing method's name and the exception message, then shows it.
 * The domain handler always exits the process after reporting. The dispatcher and task handlers
 * let the user answer Yes to mark the exception handled or observed so the program keeps running.
 */
using System;
using System.Windows;
using System.Threading.Tasks;

namespace TextToSpeechBox
{
  public partial class App : Application
  {
    public App()
    {
      // The handlers are attached in the constructor, before any window exists, so failures during
      // startup are reported as well.
      AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;       // 软件声明中非UI线程引发未处理异常
      this.DispatcherUnhandledException += App_DispatcherUnhandledException;                // 软件声明中UI线程引发未处理异常(优先处理)
      TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;       // 软件声明中任务线程引发未处理异常
    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // ExceptionObject is typed as object, so the as-cast yields null when something other than
      // an Exception was thrown.
      Exception ex = e.ExceptionObject as Exception;      // 检查异常源是否为null

      if (ex == null)
      { MessageBox.Show(TextToSpeechBox.Properties.Resources.App_Ex_null, "null Exception", MessageBoxButton.OK, MessageBoxImage.Exclamation); }
      else
      {
        string ms1 = ex.TargetSite.Name,                  // 出错方法
               ms2 = ex.Message;                          // 出错消息

        MessageBox.Show(string.Format(TextToSpeechBox.Properties.Resources.App_Ex_CurrentDom, ms1, ms2), 
                                      "UnhandledException" ,MessageBoxButton.OK, MessageBoxImage.Hand);

        // Exit code 0 is used even though the process is ending because of an error.
        Environment.Exit(0);                              // 遇到未处理异常，软件强行关闭
      }
    }

    /// <summary>
    /// Answering Yes sets Handled, and WPF continues the dispatcher loop. Answering No leaves the
    /// exception unhandled, so it escalates into the normal crash path.
    /// </summary>
    private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      string ms1 = e.Exception.TargetSite.Name,           // 出错方法
             ms2 = e.Exception.Message;                   // 出错消息


      if (MessageBox.Show(string.Format(TextToSpeechBox.Properties.Resources.App_Ex_Dispatcher, ms1, ms2), 
                                        "DispatcherUnhandledException", MessageBoxButton.YesNo, MessageBoxImage.Exclamation)
        == MessageBoxResult.Yes)
      { e.Handled = true; }
    }

    /// <summary>
    /// Task faults arrive wrapped in an AggregateException, so the details shown come from its
    /// InnerException. SetObserved is called only when the user chooses Yes.
    /// </summary>
    private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
      string ms1 = e.Exception.InnerException.TargetSite.Name,           // 出错方法
             ms2 = e.Exception.InnerException.Message;                   // 出错消息      

      if (MessageBox.Show(string.Format(TextToSpeechBox.Properties.Resources.App_Ex_Task, ms1, ms2), 
                                        "UnobservedTaskException", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) 
        == MessageBoxResult.Yes)
      { e.SetObserved(); }
    }
  }
}
