/*
 * The dashboard: lists the imported exam files with their type and status, imports new ones, sets
 * up a session and lists each file's past sessions. On load it rebuilds the section summaries of
 * the files that Fix_Question_Types reports, from their stored copies, and then fills the file
 * list. Selecting a file fills the setup panel and the history; Start turns the setup into a
 * SessionExamViewModel, sends a premium file that is not active through ActivationWindow, reads
 * the questions from the stored copy, adds a SessionExam row and hands everything to ExamWindow
 * through GlobalVar. Review and Resume load a stored session the same way, and the dashboard hides
 * itself while the exam window is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValmeTix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        MainModel md;
        DatalayerClass dl;
        _add_file_operation op;

        public MainWindow()
        {
            md = new MainModel();
            dl = new DatalayerClass();
            op = new _add_file_operation();
            // Runs before anything reads the database; it adds only what is missing, so each new
            // dashboard can call it again.
            md.CreateDatabase();
            InitializeComponent();
            // A dashboard opened again by the result window must be the one that receives the
            // paths of a second start.
            Application.Current.MainWindow = this;
        }

        /// <summary>
        /// Brings the section summary of older files up to date from their stored copies, then
        /// shows the file list.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var fix_result = await op.Fix_Question_Types();
            // Item1 false comes with the ids, in Item2, of the files whose sections are rebuilt
            // here.
            if (fix_result.Item1 == false)
            {
                foreach (long file_id in fix_result.Item2)
                {
                    ExamFileViewModel file_detail = md.GetSingleFileDetail(file_id);
                    // Reads the stored copy in the app-data folder under file_folder_name, not the
                    // path the file was imported from.
                    string text = File.ReadAllText(Path.Combine(MainModel.AppDataFolder, file_detail.file_folder_name));
                    var xml_result = op.Get_XML_Data_intial_sync(text);
                    // A copy that does not read (Item3 set) keeps the summary it has.
                    if (xml_result.Item3 == null)
                    {
                        op.Update_File_Sections_To_DB(file_id, xml_result.Item4);
                    }
                }
            }
            Load_Files();
        }

        /// <summary>
        /// The other windows are only hidden, so closing the dashboard ends the program.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Fills the file list and selects again the file that was selected.
        /// </summary>
        private void Load_Files()
        {
            // The selection is kept by file id, because ItemsSource is replaced below by new row
            // objects.
            long selected_file_id = 0;
            if (files_list.SelectedItem != null)
            {
                selected_file_id = ((FileListItemViewModel)files_list.SelectedItem).file_id;
            }

            List<long> file_ids;
            using (MyDBContext db = new MyDBContext())
            {
                // Ids in ascending order, so the list follows the order of import.
                file_ids = db.ExamFile.OrderBy(p => p.file_id).Select(p => p.file_id).ToList();
            }

            List<FileListItemViewModel> files = new List<FileListItemViewModel>();
            foreach (long file_id in file_ids)
            {
                // Read through GetSingleFileDetail so the decrypted expiry in
                // file_expiry_date_temp is available for the status.
                ExamFileViewModel file_detail = md.GetSingleFileDetail(file_id);
                FileListItemViewModel file_item = new FileListItemViewModel();
                file_item.file_id = file_detail.file_id;
                file_item.file_vendor = file_detail.file_vendor;
                file_item.file_code = file_detail.file_code;
                file_item.file_desc = file_detail.file_desc;
                file_item.file_version = file_detail.file_version;
                file_item.file_quesions = file_detail.file_quesions;
                // file_added_date is Unix seconds in text, shown as short month name, day and
                // year.
                file_item.file_added_text = dl.UnixTimeStampToDateTime(Convert.ToInt64(file_detail.file_added_date)).ToString("MMM dd, yyyy");
                if (file_detail.file_type == 1)
                {
                    file_item.file_type_text = "Premium";
                    if (file_detail.file_activated != 1)
                    {
                        file_item.file_status_text = "Not activated";
                    }
                    else if (file_detail.file_expiry_date_temp <= DateTime.Now)
                    {
                        file_item.file_status_text = "Expired";
                    }
                    else
                    {
                        file_item.file_status_text = "Activated";
                    }
                }
                else
                {
                    // Any file_type other than 1 is listed as a demo with no status.
                    file_item.file_type_text = "Demo";
                    file_item.file_status_text = "-";
                }
                files.Add(file_item);
            }

            files_list.ItemsSource = files;
            // Setting the new row object raises SelectionChanged, which refills the setup panel
            // and the history from the defaults.
            files_list.SelectedItem = files.Where(p => p.file_id == selected_file_id).FirstOrDefault();
        }

        private async void add_file_btn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open_file_dialog = new OpenFileDialog();
            open_file_dialog.Filter = "Exam files (*.braderen)|*.braderen";
            if (open_file_dialog.ShowDialog(this) == true)
            {
                string path = open_file_dialog.FileName;
                // The async reader is used here, the sync one on a file handed over by a second
                // start.
                var xml_result = await op.Get_XML_Data_intial(File.ReadAllText(path));
                Add_File(path, xml_result, false);
            }
        }

        /// <summary>
        /// Imports a file handed over by a second start of the program.
        /// </summary>
        public void Add_File_From_Single_Instance(string path)
        {
            var xml_result = op.Get_XML_Data_intial_sync(File.ReadAllText(path));
            Add_File(path, xml_result, true);
        }

        /// <summary>
        /// Shows the error of a file that did not read and stores nothing; else copies the file
        /// into the app-data folder under a new name and adds it to the database.
        /// </summary>
        private void Add_File(string path, Tuple<int, XMLExamDetailViewModel, string, string> xml_result, bool from_single_instance)
        {
            // Item3 carries the error text of a file that did not read.
            if (xml_result.Item3 != null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(xml_result.Item3, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // A new 32-digit name for each import, so two files with the same name never share a
            // copy; the name the file came with is stored alongside.
            string stored_name = Guid.NewGuid().ToString("N") + ".braderen";
            File.Copy(path, Path.Combine(MainModel.AppDataFolder, stored_name));
            if (from_single_instance)
            {
                op.Add_File_To_DB_sync(xml_result.Item1, xml_result.Item2, Path.GetFileName(path), stored_name, xml_result.Item4);
            }
            else
            {
                op.Add_File_To_DB(xml_result.Item1, xml_result.Item2, Path.GetFileName(path), stored_name, xml_result.Item4);
            }
            // Refreshes the list so the new file appears.
            Load_Files();
        }

        private void properties_btn_Click(object sender, RoutedEventArgs e)
        {
            // These buttons are enabled only while a file is selected, so SelectedItem is set
            // here.
            long file_id = ((FileListItemViewModel)files_list.SelectedItem).file_id;
            new PropertiesWindow((int)file_id) { Owner = this }.ShowDialog();
        }

        private void activate_btn_Click(object sender, RoutedEventArgs e)
        {
            long file_id = ((FileListItemViewModel)files_list.SelectedItem).file_id;
            new ActivationWindow((int)file_id) { Owner = this }.ShowDialog();
            // Refreshes the list so a new activation or expiry shows in the status column.
            Load_Files();
        }

        private void options_btn_Click(object sender, RoutedEventArgs e)
        {
            // The options window hides itself on Save and Cancel, which ends ShowDialog.
            new OptionsWindow() { Owner = this }.ShowDialog();
        }

        private void about_btn_Click(object sender, RoutedEventArgs e)
        {
            new AboutWindow() { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// Fills the session setup with the defaults of the selected file and the options, and
        /// shows the file's sessions.
        /// </summary>
        private void files_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the list lost its selection, such as after ItemsSource was replaced with
            // nothing matching.
            FileListItemViewModel file_item = files_list.SelectedItem as FileListItemViewModel;
            properties_btn.IsEnabled = file_item != null;
            activate_btn.IsEnabled = file_item != null;
            setup_panel.IsEnabled = file_item != null;
            // Cleared first so a cleared selection leaves no sections or sessions of the previous
            // file.
            sections_panel.Children.Clear();
            history_list.ItemsSource = null;
            if (file_item == null)
            {
                return;
            }

            ExamFileViewModel file_detail = md.GetSingleFileDetail(file_item.file_id);
            OptionsViewModel options_details = md.GetAllOptions();

            candidate_name_txt.Text = options_details.option_default_name;
            // Index 0 becomes session_type 1, listed as Practice.
            session_type_cmb.SelectedIndex = 0;
            Load_Sections(file_detail.file_section_json);
            questions_count_rdo.IsChecked = true;
            // By default the session takes every question, and the range spans all of them.
            questions_count_txt.Text = file_detail.file_quesions.ToString();
            range_from_txt.Text = "1";
            range_to_txt.Text = file_detail.file_quesions.ToString();
            shuffle_questions_chk.IsChecked = options_details.option_shuffle_question == 1;
            shuffle_choices_chk.IsChecked = options_details.option_shuffle_options == 1;
            timer_chk.IsChecked = false;
            timer_min_txt.Text = "60";
            passing_score_txt.Text = "80";
            // The options give only the default; the session stores its own copy of this choice at
            // Start.
            show_answer_chk.IsChecked = options_details.option_show_answer_btn == 1;

            Load_History(file_item.file_id);
        }

        /// <summary>
        /// One check box per section of the file; where the file has no sections, one per
        /// question type that has questions, with the type number as its id.
        /// </summary>
        private void Load_Sections(string section_json)
        {
            if (section_json == null)
            {
                // A file with no section summary gets no check boxes.
                return;
            }

            JObject sections_object = JObject.Parse(section_json);
            // A "sections" array gives one box per section with its sec_u_id; otherwise the boxes
            // come from the per-type totals.
            if (sections_object["sections"] != null)
            {
                foreach (JToken sec in sections_object["sections"].Children())
                {
                    Add_Section_Box(sec["sec_name"].ToString(), sec["sec_total_q"].ToString(), sec["sec_u_id"].ToString());
                }
            }
            else
            {
                string[] type_keys = { "total_single_q", "total_multiple_q", "total_dragdrop_q", "total_hotspot_q", "total_fillblanks_q", "total_simulation_q" };
                string[] type_names = { "Single choice", "Multiple choice", "Drag and drop", "Hot spot", "Fill in the blank", "Simulation" };
                for (int i = 0; i < type_keys.Length; i++)
                {
                    // A missing key converts to 0, so a type absent from the summary gets no box.
                    long type_count = Convert.ToInt64(sections_object[type_keys[i]]);
                    if (type_count > 0)
                    {
                        // The id is the type number: "Drag and drop" at index 2 gets "3", the
                        // question_type that ExamWindow uses for drag and drop.
                        Add_Section_Box(type_names[i], type_count.ToString(), (i + 1).ToString());
                    }
                }
            }
        }

        private void Add_Section_Box(string sec_title, string sec_questions, string sec_unique_id)
        {
            CheckBox section_box = new CheckBox();
            section_box.Content = sec_title + " (" + sec_questions + ")";
            section_box.Margin = new Thickness(0, 2, 0, 2);
            // Start reads the section back from the Tag of each checked box.
            section_box.Tag = new SessionSectionsListViewModel
            {
                sec_title = sec_title,
                sec_questions = sec_questions,
                sec_unique_id = sec_unique_id
            };
            sections_panel.Children.Add(section_box);
        }

        /// <summary>
        /// Starts a session on the selected file with the setup; a premium file that is not
        /// activated, or whose activation has expired, goes through the activation window first.
        /// </summary>
        private async void start_btn_Click(object sender, RoutedEventArgs e)
        {
            long file_id = ((FileListItemViewModel)files_list.SelectedItem).file_id;

            List<SessionSectionsListViewModel> selected_sections = new List<SessionSectionsListViewModel>();
            // Every child is cast to CheckBox; Add_Section_Box is what fills this panel.
            foreach (CheckBox section_box in sections_panel.Children)
            {
                if (section_box.IsChecked == true)
                {
                    selected_sections.Add((SessionSectionsListViewModel)section_box.Tag);
                }
            }
            if (selected_sections.Count == 0)
            {
                // With no box checked the sections are null, stored as a null column rather than
                // an empty JSON list.
                selected_sections = null;
            }

            SessionExamViewModel session_detail = new SessionExamViewModel();
            session_detail.session_exam_start_time = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
            session_detail.session_candidate_name = candidate_name_txt.Text.Trim();
            // Combo indexes 0, 1 and 2 give types 1, 2 and 3, which the history shows as Practice,
            // Exam and Quiz.
            session_detail.session_type = session_type_cmb.SelectedIndex + 1;
            session_detail.session_selected_sections = selected_sections;
            if (questions_range_rdo.IsChecked == true)
            {
                // A range is stored as "from|to": 10 to 40 gives "10|40". In count mode the number
                // is kept instead, and replaced below by the count actually read.
                session_detail.session_range = Convert.ToInt64(range_from_txt.Text) + "|" + Convert.ToInt64(range_to_txt.Text);
            }
            else
            {
                session_detail.session_take_questions = Convert.ToInt64(questions_count_txt.Text);
            }
            session_detail.session_shuffle_questions = shuffle_questions_chk.IsChecked == true ? 1 : 0;
            session_detail.session_shuffle_options = shuffle_choices_chk.IsChecked == true ? 1 : 0;
            if (timer_chk.IsChecked == true)
            {
                session_detail.session_timer_on = 1;
                session_detail.session_timer_min = Convert.ToInt64(timer_min_txt.Text);
            }
            else
            {
                session_detail.session_timer_on = 0;
            }
            // The exam window counts this in seconds, starting from zero.
            session_detail.session_timer_elapsed_min = 0;
            session_detail.session_passing_score = Convert.ToInt64(passing_score_txt.Text);
            session_detail.session_enable_show_answer_btn = show_answer_chk.IsChecked == true ? 1 : 0;
            session_detail.session_index = 0;

            ExamFileViewModel file_detail = md.GetSingleFileDetail(file_id);
            // A premium file that is not activated, or whose expiry has passed, must be activated
            // first; a failed or cancelled activation stops the start.
            if (file_detail.file_type == 1 && (file_detail.file_activated != 1 || file_detail.file_expiry_date_temp <= DateTime.Now))
            {
                ActivationWindow activation_window = new ActivationWindow((int)file_id) { Owner = this };
                activation_window.ShowDialog();
                if (activation_window.activation_status == false)
                {
                    return;
                }
                // Read again so the new activation and expiry are used, and the list shows the new
                // status.
                file_detail = md.GetSingleFileDetail(file_id);
                Load_Files();
            }

            session_detail.file_id = file_detail.file_id;
            session_detail.file_code = file_detail.file_code;
            session_detail.file_vendor = file_detail.file_vendor;
            session_detail.file_desc = file_detail.file_desc;
            session_detail.file_type = file_detail.file_type;
            session_detail.file_version = file_detail.file_version;

            string text = File.ReadAllText(Path.Combine(MainModel.AppDataFolder, file_detail.file_folder_name));
            var xml_result = await op.Get_XML_Data(text, session_detail, file_detail);
            // Item4 carries the error text; on success Item1 holds the questions chosen for this
            // session.
            if (xml_result.Item4 != null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(xml_result.Item4, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // The number of questions actually read, which can differ from the count or range that
            // was asked for.
            session_detail.session_take_questions = xml_result.Item1.Count;

            // session_save and session_ended stay null, so the session is left out of the history
            // until it is paused or finished.
            SessionExam session_row = new SessionExam
            {
                file_id = session_detail.file_id,
                session_exam_start_time = session_detail.session_exam_start_time,
                session_candidate_name = session_detail.session_candidate_name,
                session_passing_score = session_detail.session_passing_score,
                session_shuffle_options = session_detail.session_shuffle_options,
                session_shuffle_questions = session_detail.session_shuffle_questions,
                session_timer_on = session_detail.session_timer_on,
                session_timer_min = session_detail.session_timer_min,
                session_timer_elapsed_min = session_detail.session_timer_elapsed_min,
                session_take_questions = session_detail.session_take_questions,
                session_type = session_detail.session_type,
                session_enable_show_answer_btn = session_detail.session_enable_show_answer_btn,
                session_range = session_detail.session_range,
                session_index = session_detail.session_index,
                session_selected_sections = selected_sections == null ? null : JsonConvert.SerializeObject(selected_sections)
            };
            using (MyDBContext db = new MyDBContext())
            {
                db.SessionExam.Add(session_row);
                db.SaveChanges();
            }
            // SaveChanges has filled in the key of the new row, which Pause uses to find it again.
            session_detail.session_exam_id = session_row.session_exam_id;
            // 0 takes the new session.
            Show_Exam_Window(session_detail, file_detail, xml_result, 0);
        }

        /// <summary>
        /// The finished and the paused sessions of a file, newest first.
        /// </summary>
        private void Load_History(long file_id)
        {
            List<SessionListItemViewModel> sessions = new List<SessionListItemViewModel>();
            using (MyDBContext db = new MyDBContext())
            {
                // Only finished or paused sessions, newest first.
                List<SessionExam> session_rows = db.SessionExam
                    .Where(p => p.file_id == file_id && (p.session_ended == 1 || p.session_save == 1))
                    .OrderByDescending(p => p.session_exam_id)
                    .ToList();
                foreach (SessionExam session_row in session_rows)
                {
                    SessionListItemViewModel session_item = new SessionListItemViewModel();
                    session_item.session_exam_id = session_row.session_exam_id;
                    DateTime start_time = dl.UnixTimeStampToDateTime(Convert.ToInt64(session_row.session_exam_start_time));
                    session_item.session_date_text = start_time.ToString("MMM dd, yyyy hh:mm tt");
                    session_item.session_candidate_name = session_row.session_candidate_name;
                    // Any other type leaves the type column empty.
                    if (session_row.session_type == 1)
                    {
                        session_item.session_type_text = "Practice";
                    }
                    else if (session_row.session_type == 2)
                    {
                        session_item.session_type_text = "Exam";
                    }
                    else if (session_row.session_type == 3)
                    {
                        session_item.session_type_text = "Quiz";
                    }
                    session_item.session_obtained_score = session_row.session_obtained_score;
                    session_item.session_finished = session_row.session_ended == 1;
                    session_item.session_paused = session_row.session_save == 1;
                    // A session both ended and saved shows as Finished.
                    session_item.session_status_text = session_item.session_finished ? "Finished" : "Paused";
                    sessions.Add(session_item);
                }
            }
            history_list.ItemsSource = sessions;
        }

        private void history_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SessionListItemViewModel session_item = history_list.SelectedItem as SessionListItemViewModel;
            // Result and Review need a finished session, Resume a paused one.
            result_btn.IsEnabled = session_item != null && session_item.session_finished;
            review_btn.IsEnabled = session_item != null && session_item.session_finished;
            resume_btn.IsEnabled = session_item != null && session_item.session_paused;
        }

        /// <summary>
        /// A stored session as the windows read it, with the file's fields; the sections chosen
        /// at setup are stored as JSON text.
        /// </summary>
        private SessionExamViewModel Get_Session_Detail(long session_exam_id)
        {
            SessionExam session_row;
            using (MyDBContext db = new MyDBContext())
            {
                session_row = db.SessionExam.Where(p => p.session_exam_id == session_exam_id).SingleOrDefault();
            }

            JObject session_object = JObject.FromObject(session_row);
            // The row holds the sections as JSON text while the view model holds a list, so the
            // field is taken out before ToObject and converted on its own below.
            session_object.Remove("session_selected_sections");
            SessionExamViewModel session_detail = session_object.ToObject<SessionExamViewModel>();
            if (session_row.session_selected_sections != null)
            {
                session_detail.session_selected_sections = JsonConvert.DeserializeObject<List<SessionSectionsListViewModel>>(session_row.session_selected_sections);
            }

            // The file fields are copied from the file row, as Start does for a new session.
            ExamFileViewModel file_detail = md.GetSingleFileDetail(session_row.file_id);
            session_detail.file_code = file_detail.file_code;
            session_detail.file_vendor = file_detail.file_vendor;
            session_detail.file_desc = file_detail.file_desc;
            session_detail.file_type = file_detail.file_type;
            session_detail.file_version = file_detail.file_version;
            return session_detail;
        }

        private void result_btn_Click(object sender, RoutedEventArgs e)
        {
            long session_exam_id = ((SessionListItemViewModel)history_list.SelectedItem).session_exam_id;
            GlobalVar.session_detail = Get_Session_Detail(session_exam_id);
            // ResultWindow reads the session and the file from GlobalVar; 1 shows a stored result.
            GlobalVar.exam_file_detail = md.GetSingleFileDetail(GlobalVar.session_detail.file_id);
            new ResultWindow(1) { Owner = this }.ShowDialog();
        }

        private async void review_btn_Click(object sender, RoutedEventArgs e)
        {
            long session_exam_id = ((SessionListItemViewModel)history_list.SelectedItem).session_exam_id;
            // 1 opens the finished session for review.
            await Open_Session(session_exam_id, 1);
        }

        private async void resume_btn_Click(object sender, RoutedEventArgs e)
        {
            long session_exam_id = ((SessionListItemViewModel)history_list.SelectedItem).session_exam_id;
            // 0 continues the paused session from its saved position.
            await Open_Session(session_exam_id, 0);
        }

        /// <summary>
        /// Loads a stored session from the file's stored copy and opens the exam window on it:
        /// from_window 1 reviews a finished session, 0 continues a paused one.
        /// </summary>
        private async Task Open_Session(long session_exam_id, int from_window)
        {
            SessionExamViewModel session_detail = Get_Session_Detail(session_exam_id);
            ExamFileViewModel file_detail = md.GetSingleFileDetail(session_detail.file_id);
            string text = File.ReadAllText(Path.Combine(MainModel.AppDataFolder, file_detail.file_folder_name));
            // Rebuilds the questions from the stored copy and the stored session; Item4 carries
            // the error text.
            var xml_result = await op.Get_XML_Data_History(text, session_detail);
            if (xml_result.Item4 != null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(xml_result.Item4, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            Show_Exam_Window(session_detail, file_detail, xml_result, from_window);
        }

        private void Show_Exam_Window(SessionExamViewModel session_detail, ExamFileViewModel file_detail, Tuple<List<XMLQuestionsListViewModel>, List<XMLSectionViewModel>, XMLExamDetailViewModel, string> xml_result, int from_window)
        {
            // GlobalVar is filled before ExamWindow is constructed, because its constructor reads
            // all of it.
            GlobalVar.session_detail = session_detail;
            GlobalVar.Questions_List = xml_result.Item1;
            GlobalVar.Topics_List = xml_result.Item2;
            GlobalVar.exam_detail = xml_result.Item3;
            GlobalVar.exam_file_detail = file_detail;
            GlobalVar.start_detail.from_window_global = from_window;
            // A session opened from the dashboard is reviewed with no filter.
            GlobalVar.start_detail.review_type_global = 0;
            new ExamWindow().Show();
            // Hidden, not closed: closing the dashboard ends the program.
            this.Hide();
        }
    }

    /// <summary>
    /// One row of the dashboard's file list.
    /// </summary>
    public class FileListItemViewModel
    {
        public long file_id { get; set; }
        public string file_vendor { get; set; }
        public string file_code { get; set; }
        public string file_desc { get; set; }
        public string file_version { get; set; }
        /// <summary>
        /// "Premium" for file_type 1, else "Demo".
        /// </summary>
        public string file_type_text { get; set; }
        public long file_quesions { get; set; }
        public string file_added_text { get; set; }
        /// <summary>
        /// "Not activated", "Expired" or "Activated" for a premium file, "-" for a demo.
        /// </summary>
        public string file_status_text { get; set; }
    }

    /// <summary>
    /// One row of the dashboard's session history.
    /// </summary>
    public class SessionListItemViewModel
    {
        public long session_exam_id { get; set; }
        public string session_date_text { get; set; }
        public string session_candidate_name { get; set; }
        public string session_type_text { get; set; }
        public long? session_obtained_score { get; set; }
        public string session_status_text { get; set; }
        /// <summary>
        /// session_finished enables Result and Review, session_paused enables Resume.
        /// </summary>
        public bool session_finished { get; set; }
        public bool session_paused { get; set; }
    }
}
