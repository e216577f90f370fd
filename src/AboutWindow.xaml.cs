using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;

#nullable disable
namespace ValmeTix
{
  public class AboutWindow : Window, IComponentConnector
  {
    private DatalayerClass dl;
    internal TextBlock engine_label;
    internal TextBlock copyright_label;
    internal TextBlock rights_label;
    private bool _contentLoaded;

    public AboutWindow()
    {
      dl = new DatalayerClass();
      ShowInTaskbar = false;
      InitializeComponent();
      try
      {
        string str = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        engine_label.Text = "BradeRen Test Engine " + str;
      }
      catch (Exception ex)
      {
      }
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      Process.Start(new ProcessStartInfo()
      {
        FileName = e.Uri.AbsoluteUri,
        UseShellExecute = true
      });
      e.Handled = true;
    }

    private void HyperlinkEmail_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      Process.Start(new ProcessStartInfo()
      {
        FileName = e.Uri.AbsoluteUri,
        UseShellExecute = true
      });
      e.Handled = true;
    }

    [GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new Uri("/ValmeTix;V3.1.37.0;component/aboutwindow.xaml", UriKind.Relative));
    }

    [GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerNonUserCode]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.engine_label = (TextBlock) target;
          break;
        case 2:
          this.copyright_label = (TextBlock) target;
          break;
        case 3:
          this.rights_label = (TextBlock) target;
          break;
        case 4:
          ((Hyperlink) target).RequestNavigate += new RequestNavigateEventHandler(this.Hyperlink_RequestNavigate);
          break;
        case 5:
          ((Hyperlink) target).RequestNavigate += new RequestNavigateEventHandler(this.HyperlinkEmail_RequestNavigate);
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
