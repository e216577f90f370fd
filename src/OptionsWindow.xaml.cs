/*
 * Lets the user view and edit the application's stored options. The constructor reads them through
 * MainModel.GetAllOptions and fills the checkboxes, the text-size combo and the proxy controls.
 * The save handler reads the controls back and writes them into the option row with id 1 through
 * MyDBContext. Flags are stored as 0 or 1 and the text size as one of seven numeric codes. The
 * proxy password is encrypted with DatalayerClass before saving and decrypted when loading, and
 * both buttons only hide the window rather than closing it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MihaZupan;

namespace ValmeTix
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : Window
    {
        /// <summary>
        /// Used only to read the current options while the window is being built.
        /// </summary>
        MainModel md;
        /// <summary>
        /// Supplies the encryption and decryption applied to the proxy password in both directions.
        /// </summary>
        DatalayerClass dl;

        /// <summary>
        /// These are the values written on save. text_size is overwritten from the combo index,
        /// while proxy_protocol keeps its last assigned value (1 from the constructor) whenever the
        /// proxy box is unchecked.
        /// </summary>
        long text_size;
        long proxy_protocol;


        public OptionsWindow()
        {
            md = new MainModel();
            dl = new DatalayerClass();
            text_size = 11;
            proxy_protocol = 1;
            this.ShowInTaskbar = false;
            InitializeComponent();

            // Defaults shown when the stored values match none of the cases below; index 3 is the
            // same choice that codes 100 and 11 select.
            comboBoxTextSize.SelectedIndex = 3;
            comboBoxProxyProtocol.SelectedIndex = 0;


            OptionsViewModel options_details = md.GetAllOptions();
            if (options_details.option_shuffle_question == 1)
            {
                checkBoxShuffleQuestions.IsChecked = true;
            }
            if (options_details.option_shuffle_options == 1)
            {
                checkBoxShuffleChoices.IsChecked = true;
            }

            if (options_details.option_review_btn == 1)
            {
                checkBoxReviewBtn.IsChecked = true;
            }

            if (options_details.option_show_answer_btn == 1)
            {
                checkBoxShowAnwerBtn.IsChecked = true;
            }

            if (options_details.option_pause_btn == 1)
            {
                checkBoxPauseBtn.IsChecked = true;
            }

            if (options_details.option_prev_btn == 1)
            {
                checkBoxPreviousBtn.IsChecked = true;
            }

            // Both the seven codes written on save and the smaller codes 9, 11, 13 and 15 are
            // accepted. For example, a stored 13 selects index 4, which is then saved back as 110.
            // Any other value leaves the default index 3.
            if (options_details.option_text_size == 67)
            {
                comboBoxTextSize.SelectedIndex = 0;
            }
            else if (options_details.option_text_size == 75)
            {
                comboBoxTextSize.SelectedIndex = 1;
            }
            else if (options_details.option_text_size == 90 || options_details.option_text_size == 9)
            {
                comboBoxTextSize.SelectedIndex = 2;
            }
            else if (options_details.option_text_size == 100 || options_details.option_text_size == 11)
            {
                comboBoxTextSize.SelectedIndex = 3;
            }
            else if (options_details.option_text_size == 110 || options_details.option_text_size == 13)
            {
                comboBoxTextSize.SelectedIndex = 4;
            }
            else if (options_details.option_text_size == 125 || options_details.option_text_size == 15)
            {
                comboBoxTextSize.SelectedIndex = 5;
            }
            else if (options_details.option_text_size == 150)
            {
                comboBoxTextSize.SelectedIndex = 6;
            }

            if (options_details.option_default_name != null)
            {
                textBoxCandidateName.Text = options_details.option_default_name;
            }



            // Proxy controls are enabled and filled only when the stored flag is 1; otherwise they
            // keep their XAML state and the stored proxy values are not shown.
            if (options_details.option_use_proxy == 1)
            {
                checkBoxUseProxy.IsChecked = true;
                textBoxProxyAddress.IsEnabled = true;
                textBoxProxyPort.IsEnabled = true;
                comboBoxProxyProtocol.IsEnabled = true;
                textBoxProxyAddress.Text = options_details.option_proxy_address;
                textBoxProxyPort.Text = options_details.option_proxy_port;

                // Protocol 1 maps to combo index 0 and protocol 2 to index 1, the reverse of the
                // mapping in save_btn_Click.
                if (options_details.option_proxy_protocol == 1)
                {
                    comboBoxProxyProtocol.SelectedIndex = 0;
                }
                else if (options_details.option_proxy_protocol == 2)
                {
                    comboBoxProxyProtocol.SelectedIndex = 1;
                }
                // Authentication is treated as on whenever a username is stored, because saving
                // writes a username only when the authentication box is checked.
                if (options_details.option_username != null)
                {
                    checkBoxProxyAuthentication.IsChecked = true;
                    textBoxProxyUsername.IsEnabled = true;
                    textBoxProxyPassword.IsEnabled = true;
                    textBoxProxyUsername.Text = options_details.option_username;
                    if (options_details.option_password != null)
                    {
                        // The stored password is ciphertext from dl.Encrypted, so it is turned
                        // back into plain text for display.
                        textBoxProxyPassword.Text = dl.Decrypted(options_details.option_password);
                    }
                    else
                    {
                        textBoxProxyPassword.Text = null;
                    }
                }
            }

        }


        /// <summary>
        /// Collects every control into local values, then overwrites all fields of the option row
        /// and commits them in one SaveChanges. Settings for a disabled proxy or disabled
        /// authentication are written as null, clearing whatever was stored before.
        /// </summary>
        private void save_btn_Click(object sender, RoutedEventArgs e)
        {
            Int64 shuffle_questions = 0; Int64 shuffle_choices = 0; Int64 review_btn = 0;
            Int64 answer_btn = 0; Int64 pause_btn = 0; Int64 prev_btn = 0;
            string candidate_name = null;
            Int64 is_proxy = 0;
            string proxy_address = null;
            string proxy_port = null;
            string proxy_username = null;
            string proxy_password = null;

            if (checkBoxShuffleQuestions.IsChecked == true) shuffle_questions = 1;
            if (checkBoxShuffleChoices.IsChecked == true) shuffle_choices = 1;
            if (checkBoxReviewBtn.IsChecked == true) review_btn = 1;
            if (checkBoxShowAnwerBtn.IsChecked == true) answer_btn = 1;
            if (checkBoxPauseBtn.IsChecked == true) pause_btn = 1;
            if (checkBoxPreviousBtn.IsChecked == true) prev_btn = 1;

            // A null Text falls back to a fixed placeholder name; otherwise surrounding whitespace
            // is trimmed before saving.
            if (textBoxCandidateName.Text != null)
            {
                candidate_name = textBoxCandidateName.Text.Trim();
            }
            else
            {
                candidate_name = "Candidate Name";
            }


            if (checkBoxUseProxy.IsChecked == true)
            {
                is_proxy = 1;
                proxy_address = textBoxProxyAddress.Text.Trim();
                proxy_port = textBoxProxyPort.Text.Trim();
                // Index 1 saves protocol 2; any other index, including no selection, saves 1.
                proxy_protocol = (comboBoxProxyProtocol.SelectedIndex == 1) ? 2 : 1;

                if (checkBoxProxyAuthentication.IsChecked == true)
                {
                   proxy_username = textBoxProxyUsername.Text.Trim();
                    if (textBoxProxyPassword.Text != null)
                    {
                        // The trimmed password is encrypted before storage; if Text is null, the
                        // password column is saved as null even though a username is kept.
                        proxy_password = dl.Encrypted(textBoxProxyPassword.Text.Trim());
                    }
                }
            }

            // This is the inverse of the constructor's mapping; an index outside 0–6 leaves
            // text_size at its previous value.
            switch (comboBoxTextSize.SelectedIndex)
            {
                case 0:
                    text_size = 67;
                    break;
                case 1:
                    text_size = 75;
                    break;
                case 2:
                    text_size = 90;
                    break;
                case 3:
                    text_size = 100;
                    break;
                case 4:
                    text_size = 110;
                    break;
                case 5:
                    text_size = 125;
                    break;
                case 6:
                    text_size = 150;
                    break;
            }

            using (MyDBContext db = new MyDBContext())
            {

                // Relies on the option row with id 1 already existing. That row is edited in place
                // and never inserted, so SaveChanges only issues an update.
                var option_row = db.MainOption
                    .Where(p => p.option_id == 1)
                    .SingleOrDefault();
                option_row.option_id = 1;
                option_row.option_default_name = candidate_name;
                option_row.option_review_btn = review_btn;
                option_row.option_prev_btn = prev_btn;
                option_row.option_show_answer_btn = answer_btn;
                option_row.option_pause_btn = pause_btn;
                option_row.option_shuffle_question = shuffle_questions;
                option_row.option_shuffle_options = shuffle_choices;
                option_row.option_text_size = text_size;
                option_row.option_use_proxy = is_proxy;
                option_row.option_proxy_address = proxy_address;
                option_row.option_proxy_port = proxy_port;
                option_row.option_proxy_protocol = proxy_protocol;
                option_row.option_username = proxy_username;
                option_row.option_password = proxy_password;
                db.SaveChanges();
            }
            this.Hide();
        }

        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }
    }
}
