using Newtonsoft.Json.Linq;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

#nullable disable
namespace ValmeTix
{
  public class ActivationWindow : Window, IComponentConnector
  {
    private DatalayerClass dl;
    private MainModel md;
    public bool activation_status = false;
    public static long selected_file_id_temp;
    public string machine_id;
    public string enc_full_machine_id;
    public string exam_pub_id;
    internal TextBlock vendor_code_label;
    internal TextBlock exam_desc_label;
    internal TabControl tabControl;
    internal TabItem ActivateTabControl;
    internal TextBox activationKeyTextBox;
    internal Button activateBtn;
    internal Border panelError;
    internal TextBlock errorLabel;
    internal TabItem MasterTabControl;
    internal TextBox activationKeyTextBox2;
    internal Button btn_alternate_activate;
    internal Border panelError3;
    internal TextBlock errorLabel3;
    internal TextBox textBox_master_key;
    internal Button activate2Btn;
    internal Border panelError2;
    internal TextBlock errorLabel2;
    internal Border connectServerPanel;
    private bool _contentLoaded;

    public ActivationWindow(int selected_file_id)
    {
      dl = new DatalayerClass();
      md = new MainModel();
      machine_id = "no_machine_id";
      ShowInTaskbar = false;
      ActivationWindow.selected_file_id_temp = (long) selected_file_id;
      this.InitializeComponent();
      ExamFileViewModel file_detail = md.GetSingleFileDetail(ActivationWindow.selected_file_id_temp);
      vendor_code_label.Text = file_detail.file_vendor + " " + file_detail.file_code + " (v" + file_detail.file_version + ")";
      exam_desc_label.Text = file_detail.file_desc;
      exam_pub_id = file_detail.file_exam_id.ToString();
      Task.Run(new Action(() => this.Get_Unique_Device_Id(file_detail.file_exam_id.ToString())));
    }

    private void Get_Unique_Device_Id(string exam_id)
    {
      if (machine_id == null)
        return;
      this.enc_full_machine_id = (string) null;
      string s = machine_id + "|" + exam_id;
      this.enc_full_machine_id = Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
    }

    private async void activateBtn_Click(object sender, RoutedEventArgs e)
    {
      this.panelError.Visibility = Visibility.Hidden;
      if (this.activationKeyTextBox.Text != null && this.activationKeyTextBox.Text != "")
      {
        this.connectServerPanel.Visibility = Visibility.Visible;
        string purchase_key = (string) null;
        string activation_key = (string) null;
        string lower = this.activationKeyTextBox.Text.Trim();
        if (lower.Contains("|"))
        {
          string[] strArray = lower.Split('|');
          purchase_key = strArray[0];
          activation_key = strArray[1];
          string internet_ip = await Task.Run<string>((Func<Task<string>>) (() => this.dl.getLocalIPAddressNew()));
          if (internet_ip != null)
          {
            if (!this.machine_id.StartsWith("Error:"))
            {
              string machine_id_temp = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.machine_id));
              ActivationReturnViewModel activationReturnViewModel = await Task.Run<ActivationReturnViewModel>(new Func<Task<ActivationReturnViewModel>>(() => this.dl.PostRemoteServer(purchase_key, activation_key, machine_id_temp, internet_ip, this.exam_pub_id)));
              if (activationReturnViewModel != null)
              {
                if (!activationReturnViewModel.te_status)
                {
                  this.connectServerPanel.Visibility = Visibility.Hidden;
                  this.panelError.Visibility = Visibility.Visible;
                  this.panelError.Background = (Brush) Brushes.Maroon;
                  this.errorLabel.Text = activationReturnViewModel.te_message;
                }
                else
                {
                  using (MyDBContext myDbContext = new MyDBContext())
                  {
                    ExamFile examFile = myDbContext.ExamFile.FirstOrDefault(p => p.file_id == ActivationWindow.selected_file_id_temp);
                    examFile.file_activated = 1;
                    examFile.file_purchase_key = purchase_key;
                    examFile.file_activation_key = activation_key;
                    examFile.file_activation_key_r = activationReturnViewModel.te_dec_key;
                    examFile.file_account_email = activationReturnViewModel.te_email;
                    examFile.file_activated_date = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
                    examFile.file_expiry_date = activationReturnViewModel.te_expiry;
                    myDbContext.SaveChanges();
                  }
                  this.connectServerPanel.Visibility = Visibility.Hidden;
                  this.activation_status = activationReturnViewModel.te_status;
                  this.panelError.Visibility = Visibility.Visible;
                  this.panelError.Background = (Brush) Brushes.Green;
                  this.errorLabel.Text = activationReturnViewModel.te_message;
                  await Task.Delay(2000);
                  this.Close();
                }
              }
              else
              {
                this.connectServerPanel.Visibility = Visibility.Hidden;
                this.panelError.Visibility = Visibility.Visible;
                this.panelError.Background = (Brush) Brushes.Maroon;
                this.errorLabel.Text = "Error 4001 - Unable to connect to activation server, please try again later or contact support.";
              }
            }
            else
            {
              this.connectServerPanel.Visibility = Visibility.Hidden;
              Xceed.Wpf.Toolkit.MessageBox.Show(this.machine_id, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
          }
          else
          {
            this.connectServerPanel.Visibility = Visibility.Hidden;
            this.panelError.Visibility = Visibility.Visible;
            this.panelError.Background = (Brush) Brushes.Maroon;
            this.errorLabel.Text = "Error 4000 - Unable to connect to activation server, Please check your internet connection";
          }
        }
        else
        {
          this.connectServerPanel.Visibility = Visibility.Hidden;
          this.panelError.Visibility = Visibility.Visible;
          this.panelError.Background = (Brush) Brushes.Maroon;
          this.errorLabel.Text = "Invalid Activation Key";
        }
      }
      else
      {
        this.connectServerPanel.Visibility = Visibility.Hidden;
        this.panelError.Visibility = Visibility.Visible;
        this.panelError.Background = (Brush) Brushes.Maroon;
        this.errorLabel.Text = "Please Enter Activation Key";
      }
    }

    private void btn_alternate_activate_Click(object sender, RoutedEventArgs e)
    {
      this.panelError.Visibility = Visibility.Hidden;
      if (this.activationKeyTextBox2.Text != null && this.activationKeyTextBox2.Text != "")
      {
        string lower = this.activationKeyTextBox2.Text.Trim();
        if (lower.Contains('|'))
        {
          string str = Convert.ToBase64String(Encoding.UTF8.GetBytes(lower));
          Process.Start(new ProcessStartInfo()
          {
            FileName = "https://braderen.example/activate-file/" + str + "/" + this.enc_full_machine_id,
            UseShellExecute = true
          });
        }
        else
        {
          this.panelError3.Visibility = Visibility.Visible;
          this.panelError3.Background = (Brush) Brushes.Maroon;
          this.errorLabel3.Text = "Invalid Activation Key";
        }
      }
      else
      {
        this.panelError3.Visibility = Visibility.Visible;
        this.panelError3.Background = (Brush) Brushes.Maroon;
        this.errorLabel3.Text = "Please Enter Activation Key";
      }
    }

    private async void activate2Btn_Click(object sender, RoutedEventArgs e)
    {
      this.panelError2.Visibility = Visibility.Hidden;
      if (this.textBox_master_key.Text != null && this.textBox_master_key.Text != "")
      {
        try
        {
          JObject jobject = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(this.textBox_master_key.Text.Trim())).ToString());
          string str1 = jobject["ky"].ToString();
          string str2 = jobject["en"].ToString();
          string str3 = jobject["ex"].ToString();
          string str4 = jobject["em"].ToString();
          string[] strArray = str1.Split('|');
          using (MyDBContext myDbContext = new MyDBContext())
          {
            ExamFile examFile = myDbContext.ExamFile.Where(p => p.file_id == ActivationWindow.selected_file_id_temp).SingleOrDefault();
            examFile.file_activated = 1;
            examFile.file_purchase_key = strArray[0];
            examFile.file_activation_key = strArray[1];
            examFile.file_activation_key_r = str2;
            examFile.file_account_email = str4;
            examFile.file_activated_date = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
            examFile.file_expiry_date = str3;
            myDbContext.SaveChanges();
          }
          this.panelError2.Visibility = Visibility.Visible;
          this.panelError2.Background = (Brush) Brushes.Green;
          this.errorLabel2.Text = "Activation Successful";
          this.activation_status = true;
          await Task.Delay(2000);
          this.Close();
        }
        catch (Exception ex)
        {
          this.panelError2.Visibility = Visibility.Visible;
          this.panelError2.Background = (Brush) Brushes.Maroon;
          this.errorLabel2.Text = "Invalid Master key (Make sure your copied the full Master Key)";
        }
      }
      else
      {
        this.panelError2.Visibility = Visibility.Visible;
        this.panelError2.Background = (Brush) Brushes.Maroon;
        this.errorLabel2.Text = "Please Enter Master Key";
      }
    }

    [GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new Uri("/ValmeTix;V3.1.37.0;component/activationwindow.xaml", UriKind.Relative));
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
    [DebuggerNonUserCode]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.vendor_code_label = (TextBlock) target;
          break;
        case 2:
          this.exam_desc_label = (TextBlock) target;
          break;
        case 3:
          this.tabControl = (TabControl) target;
          break;
        case 4:
          this.ActivateTabControl = (TabItem) target;
          break;
        case 5:
          this.activationKeyTextBox = (TextBox) target;
          break;
        case 6:
          this.activateBtn = (Button) target;
          this.activateBtn.Click += new RoutedEventHandler(this.activateBtn_Click);
          break;
        case 7:
          this.panelError = (Border) target;
          break;
        case 8:
          this.errorLabel = (TextBlock) target;
          break;
        case 9:
          this.MasterTabControl = (TabItem) target;
          break;
        case 10:
          this.activationKeyTextBox2 = (TextBox) target;
          break;
        case 11:
          this.btn_alternate_activate = (Button) target;
          this.btn_alternate_activate.Click += new RoutedEventHandler(this.btn_alternate_activate_Click);
          break;
        case 12:
          this.panelError3 = (Border) target;
          break;
        case 13:
          this.errorLabel3 = (TextBlock) target;
          break;
        case 14:
          this.textBox_master_key = (TextBox) target;
          break;
        case 15:
          this.activate2Btn = (Button) target;
          this.activate2Btn.Click += new RoutedEventHandler(this.activate2Btn_Click);
          break;
        case 16:
          this.panelError2 = (Border) target;
          break;
        case 17:
          this.errorLabel2 = (TextBlock) target;
          break;
        case 18:
          this.connectServerPanel = (Border) target;
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
