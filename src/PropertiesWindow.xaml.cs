/*
 * Shows read-only details of one exam file, loaded through MainModel.GetSingleFileDetail for the
 * id passed in. The added, activation and expiry dates are stored as Unix timestamps, converted
 * with DatalayerClass and shown as short dates; the expiry timestamp is stored encrypted and
 * decrypted first. Activation panels appear only for activated files, each one only when its field
 * is set. Files of type 2 also offer a buy link that opens in the default browser when clicked.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Media;


namespace ValmeTix
{
    /// <summary>
    /// Interaction logic for PropertiesWindow.xaml
    /// </summary>
    public partial class PropertiesWindow : Window
    {
        MainModel md;
        DatalayerClass dl;
        /// <summary>
        /// Set in the constructor from the file's buy link and read by linkLabelBuy_Click.
        /// </summary>
        public string link_premium = "";

        public PropertiesWindow(int selected_file_id)
        {
            md = new MainModel();
            dl = new DatalayerClass();
            this.ShowInTaskbar = false;
            InitializeComponent();
            ExamFileViewModel file_details = md.GetSingleFileDetail(id: selected_file_id);

            textBoxFileName.Text = file_details.file_name;
            labelExamCode.Text = file_details.file_code;
            // Type 1 is labeled Premium and every other value Demo, while only type 2 shows the
            // buy link below.
            labelFileType.Text = (file_details.file_type == 1) ? "Premium" : "Demo";
            labelFileTitle.Text = file_details.file_vendor + " " + file_details.file_code + " (" + file_details.file_desc + ")";
            if (file_details.file_added_date != null)
            {
                // The stored value goes through Convert.ToInt64 before DatalayerClass turns it
                // into a DateTime.
                DateTime date_added = dl.UnixTimeStampToDateTime(Convert.ToInt64(file_details.file_added_date));
                labelDateAdded.Text = date_added.ToString("MMM dd, yyyy");
            }
            labelFileVersion.Text = file_details.file_version;

            label1QuestionsCount.Text = file_details.file_quesions.ToString();
            labelSectionsCount.Text = file_details.file_sections.ToString();

            if (file_details.file_type == 2)
            {
                linkLabelBuy.Visibility = Visibility.Visible;
                link_premium = file_details.file_buy_link;
            }
            else
            {
                linkLabelBuy.Visibility = Visibility.Hidden;
            }


            if (file_details.file_activated == 1)
            {
                //Check if already Expiry
                if (file_details.file_expiry_date != null)
                {
                    string expiry_timestamp_encrypted = null;
                    string expiry_timestamp = null;
                    expiry_timestamp_encrypted = file_details.file_expiry_date;
                    // DecryptString signals failure with the literal string "error". In that case
                    // neither the expiry panel nor the status label is touched, so the status
                    // keeps its XAML text.
                    expiry_timestamp = dl.DecryptString(expiry_timestamp_encrypted);
                    if (expiry_timestamp != "error")
                    {
                        expiry_date_panel.Visibility = Visibility.Visible;
                        DateTime expiry_date = dl.UnixTimeStampToDateTime(Convert.ToInt64(expiry_timestamp));
                        labelActivationExpiryDate.Text = expiry_date.ToString("MMM dd, yyyy");
                        // Compares against the local current time; at or after the expiry moment
                        // the file counts as Expired.
                        if (DateTime.Now < expiry_date)
                        {
                            labelActivatedStatus.Text = "Activated";
                            labelActivatedStatus.Foreground = Brushes.DarkGreen;
                        }
                        else
                        {
                            labelActivatedStatus.Text = "Expired";
                            labelActivatedStatus.Foreground = Brushes.DarkRed;
                        }
                    }
                }
                else
                {
                    expiry_date_panel.Visibility = Visibility.Hidden;
                }


                //Check if Activation Date is set
                if (file_details.file_activated_date != null)
                {
                    activation_date_panel.Visibility = Visibility.Visible;
                    if (file_details.file_activated_date != null)
                    {
                        DateTime date_activated = dl.UnixTimeStampToDateTime(Convert.ToInt64(file_details.file_activated_date));
                        labelActivationDate.Text = date_activated.ToString("MMM dd, yyyy");
                    }
                }
                else
                {
                    activation_date_panel.Visibility = Visibility.Hidden;
                }

                //Check if Activation Key is set
                if (file_details.file_activation_key != null)
                {
                    activation_code_panel.Visibility = Visibility.Visible;
                    // The purchase key and activation key are shown in one text box, joined by a
                    // vertical bar.
                    textBoxActivationCode.Text = file_details.file_purchase_key + "|" + file_details.file_activation_key;
                }
                else
                {
                    activation_code_panel.Visibility = Visibility.Hidden;
                }

                //Check if Account Email is set
                if (file_details.file_account_email != null)
                {
                    activation_email_panel.Visibility = Visibility.Visible;
                    textBoxActivationEmail.Text = file_details.file_account_email;
                }
                else
                {
                    activation_email_panel.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Inactive files hide all four activation panels, whatever fields happen to be
                // stored.
                labelActivatedStatus.Text = "Inactive";
                labelActivatedStatus.Foreground = Brushes.Red;
                activation_code_panel.Visibility = Visibility.Hidden;
                activation_email_panel.Visibility = Visibility.Hidden;
                expiry_date_panel.Visibility = Visibility.Hidden;
                activation_date_panel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Only absolute http or https links are opened. Anything else is ignored, so no other kind
        /// of target is launched through the shell.
        /// </summary>
        private void linkLabelBuy_Click(object sender, RoutedEventArgs e)
        {
            if (!Uri.TryCreate(link_premium, UriKind.Absolute, out Uri buy_uri)
                || (buy_uri.Scheme != Uri.UriSchemeHttp && buy_uri.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }
            var psi = new ProcessStartInfo
            {
                FileName = buy_uri.AbsoluteUri,
                UseShellExecute = true //<--This tells .NET to open the page in the default browser
            };
            Process.Start(psi);
        }
    }
}
