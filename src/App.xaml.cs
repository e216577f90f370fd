using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

#nullable disable
namespace ValmeTix
{
  public class App : Application
  {
    private bool _contentLoaded;
    private readonly SingletonApplicationEnforcer enforcer = new SingletonApplicationEnforcer(new Action<IEnumerable<string>>(App.DisplayArgs), "DisciplesRock");

    public App()
    {
      if (!this.enforcer.ShouldApplicationExit())
        return;
      this.Shutdown();
    }

    public static void DisplayArgs(IEnumerable<string> args)
    {
      Dispatcher dispatcher = Application.Current.Dispatcher;
      if (dispatcher.CheckAccess())
        App.ShowArgs(args);
      else
        dispatcher.BeginInvoke(new Action(() => App.ShowArgs(args)));
    }

    private static void ShowArgs(IEnumerable<string> args)
    {
      if (!(Application.Current.MainWindow is MainWindow mainWindow) || args == null)
        return;
      foreach (string path in args)
      {
        if (path.EndsWith(".braderen"))
          mainWindow.Add_File_From_Single_Instance(path);
      }
    }

    [GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      this.StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
      Application.LoadComponent((object) this, new Uri("/ValmeTix;V3.1.37.0;component/app.xaml", UriKind.Relative));
    }

    [GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
    [DebuggerNonUserCode]
    [STAThread]
    public static void Main()
    {
      App app = new App();
      app.InitializeComponent();
      app.Run();
    }
  }
}
