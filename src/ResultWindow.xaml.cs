/*
 * Shows the score screen for an exam session and, when it is opened straight after an exam, saves
 * that session to the database on exit. The constructor stores where the window was opened from,
 * sets the review buttons' counts and visibility, and then calls Show_Result. Show_Result fills in
 * the score, pass or fail, times and per-section rows, either by counting GlobalVar.Questions_List
 * and Topics_List or by reading stored session fields and saved sections JSON. On exit the
 * sections and questions are written as JSON into the SessionExam row, and the review buttons hand
 * off to ExamWindow through flags in GlobalVar.start_detail.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DotNetBrowser;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.IO.Compression;


namespace ValmeTix
{
    /// <summary>
    /// Interaction logic for ResultWindow.xaml
    /// </summary>
    public partial class ResultWindow : Window
    {
        /// <summary>
        /// md supplies the option settings read in the constructor, and dl converts the stored
        /// start timestamp in Show_Result.
        /// </summary>
        MainModel md = new MainModel();
        DatalayerClass dl = new DatalayerClass();

        public static List<AnswersList> Answers_List = new List<AnswersList>();
        private OptionsViewModel all_options = new OptionsViewModel();

        public int from_form;

        /// <summary>
        /// from_form -> 0 = show form from exam, 1 = show from dashboard
        /// </summary>
        /// <param name="from_form_temp"></param>
        public ResultWindow(int from_form_temp)
        {
            from_form = from_form_temp;

            // Keeps the result window off the taskbar, so it does not show there as a separate
            // entry.
            this.ShowInTaskbar = false;

            // InitializeComponent must run before anything else here, because the steps below set
            // properties on named XAML controls that only exist after it.
            InitializeComponent();
            // The options are loaded before the visibility checks below, because option_review_btn
            // decides whether the review buttons show for session type 2.
            all_options = md.GetAllOptions();


            if (from_form == 0)
            {
                // question_marked is nullable, so GetValueOrDefault counts null as not marked. A
                // button with a zero count is disabled rather than hidden, so it still shows
                // "Marked (0)".
                int q_marked = GlobalVar.Questions_List.Count(p => p.question_marked.GetValueOrDefault());
                if (q_marked > 0)
                {
                    reviewMarked.IsEnabled = true;
                    reviewMarkedText.Text = "Marked (" + q_marked.ToString() + ")";
                }
                else
                {
                    reviewMarked.IsEnabled = false;
                    reviewMarkedText.Text = "Marked (0)";
                }

                // Same pattern as the marked count: a null question_noted counts as not noted.
                int q_noted = GlobalVar.Questions_List.Count(p => p.question_noted.GetValueOrDefault());
                if (q_noted > 0)
                {
                    reviewNoted.IsEnabled = true;
                    reviewNotedText.Text = "Noted (" + q_noted.ToString() + ")";
                }
                else
                {
                    reviewNoted.IsEnabled = false;
                    reviewNotedText.Text = "Noted (0)";
                }

                // Counts only questions whose question_answered compares equal to false.
                int q_incomplete = GlobalVar.Questions_List.Count(p => p.question_answered == false);
                if (q_incomplete > 0)
                {
                    reviewMIncomplete.IsEnabled = true;
                    reviewMIncompleteText.Text = "Incomplete (" + q_incomplete.ToString() + ")";
                }
                else
                {
                    reviewMIncomplete.IsEnabled = false;
                    reviewMIncompleteText.Text = "Incomplete (0)";
                }

                // Only questions explicitly flagged incorrect are counted here. Unanswered
                // questions are counted separately above.
                int q_incorrect = GlobalVar.Questions_List.Count(p => p.question_user_answer_correct == false);
                if (q_incorrect > 0)
                {
                    reviewIncorrect.IsEnabled = true;
                    reviewIncorrectText.Text = "Incorrect (" + q_incorrect.ToString() + ")";
                }
                else
                {
                    reviewIncorrect.IsEnabled = false;
                    reviewIncorrectText.Text = "Incorrect (0)";
                }

                // Session type 2 shows the five review buttons only when option_review_btn is 1.
                // Every other session type always shows them.
                if (GlobalVar.session_detail.session_type == 2)
                {
                    if (all_options.option_review_btn == 1)
                    {
                        reviewAll.Visibility = Visibility.Visible;
                        reviewMarked.Visibility = Visibility.Visible;
                        reviewNoted.Visibility = Visibility.Visible;
                        reviewMIncomplete.Visibility = Visibility.Visible;
                        reviewIncorrect.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        reviewAll.Visibility = Visibility.Collapsed;
                        reviewMarked.Visibility = Visibility.Collapsed;
                        reviewNoted.Visibility = Visibility.Collapsed;
                        reviewMIncomplete.Visibility = Visibility.Collapsed;
                        reviewIncorrect.Visibility = Visibility.Collapsed;

                    }
                }
                else
                {
                    reviewAll.Visibility = Visibility.Visible;
                    reviewMarked.Visibility = Visibility.Visible;
                    reviewNoted.Visibility = Visibility.Visible;
                    reviewMIncomplete.Visibility = Visibility.Visible;
                    reviewIncorrect.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // When the window is opened from the dashboard, all review buttons are hidden, so
                // the review handlers below are reached only after an exam.
                reviewAll.Visibility = Visibility.Collapsed;
                reviewMarked.Visibility = Visibility.Collapsed;
                reviewNoted.Visibility = Visibility.Collapsed;
                reviewMIncomplete.Visibility = Visibility.Collapsed;
                reviewIncorrect.Visibility = Visibility.Collapsed;
            }

            // Runs last so the result controls are filled after the review buttons are set up.
            Show_Result();
        }



        /// <summary>
        /// Builds all displayed values into locals first and assigns the controls once at the end,
        /// so both source paths share the same display code. The exam path recomputes everything
        /// from the in-memory question list. The dashboard path trusts the stored score and the
        /// sections JSON saved by exit_result_btn_Click.
        /// </summary>
        public void Show_Result()
        {
            string elapsedTime = null;
            string totalMinsString = null;
            string _examTitle = null;
            string _yourScoreText = null;

            double _yourScorePrec = 0;
            double _yourScoreCorrect = 0;
            double _qCorrect = 0;

            string _total_q = null;


            List<SectionsResultViewModel> sections_details = new List<SectionsResultViewModel>();

            if (from_form == 0)
            {
                _total_q = GlobalVar.Questions_List.Count.ToString();
                _examTitle = GlobalVar.exam_detail.exam_vendor + " " + GlobalVar.exam_detail.exam_code + " (" + GlobalVar.exam_detail.exam_desc + ")";
                // question_user_answer_correct is used directly as the predicate. The percentage
                // is rounded with Math.Round's default to-even rule, for example 17 correct of 20
                // gives 85.
                _qCorrect = Convert.ToDouble(GlobalVar.Questions_List.Count(p => p.question_user_answer_correct));
                _yourScoreCorrect = Math.Round(100 * _qCorrect / GlobalVar.Questions_List.Count());

                if (GlobalVar.Topics_List.Count() > 0)
                {
                    // y counts only the sections actually listed, so numbering has no gaps. For
                    // example, topics A with 3 questions, B with 0 and C with 2 give the rows "1.
                    // A" and "2. C".
                    int y = 1;
                    foreach (var item in GlobalVar.Topics_List)
                    {
                        string section_title = item.section_text;
                        string section_unique_id = item.section_unique_id;

                        double q_total = Convert.ToDouble(GlobalVar.Questions_List.Count(p => p.question_topic_unique_id == section_unique_id));
                        if (q_total != 0)
                        {
                            double q_correct = Convert.ToDouble(GlobalVar.Questions_List.Count(p => p.question_user_answer_correct == true && p.question_topic_unique_id == section_unique_id));
                            // Math.Round rounds halves to even, so 1 correct of 8 gives 12.5,
                            // which becomes 12, and 3 of 8 gives 37.5, which becomes 38.
                            var q_prec = Math.Round(100 * q_correct / q_total);


                            SectionsResultViewModel qrS = new SectionsResultViewModel();
                            qrS.sec_title = y.ToString() + ". " + section_title;
                            qrS.sec_questions = q_total.ToString();
                            qrS.sec_prec = q_prec.ToString() + "%";
                            sections_details.Add(qrS);

                            y++;
                        }
                    }
                }
                else
                {
                    // With no topics, one catch-all row shows the whole exam's question count and
                    // overall percentage.
                    SectionsResultViewModel qrS = new SectionsResultViewModel();
                    qrS.sec_title = "Without Section";
                    qrS.sec_questions = _total_q;
                    qrS.sec_prec = _yourScoreCorrect.ToString() + "%";
                    sections_details.Add(qrS);
                }
                // Scores of 10 or below put 5 on the progress indicator, so a low score still
                // shows a small sliver. The text and the pass/fail test still use the real score.
                if (_yourScoreCorrect <= 10)
                {
                    _yourScorePrec = 5;
                }
                else
                {
                    _yourScorePrec = _yourScoreCorrect;
                }

                // A non-zero score gets a "0" appended, so 85 shows as "850" while 0 stays "0".
                if(_yourScoreCorrect == 0)
                {
                    _yourScoreText = "0";
                }
                else
                {
                    _yourScoreText = _yourScoreCorrect.ToString() + "0";
                }


                if (GlobalVar.session_detail.session_timer_on == 1)
                {
                    // session_timer_min is multiplied by 60, but session_timer_elapsed_min is
                    // passed to FromSeconds unchanged, so the stored elapsed value is treated as
                    // seconds. For example, a 90-minute timer gives 5400 seconds, shown as
                    // "01:30:00".
                    var temp_total_seconds = Convert.ToInt32(GlobalVar.session_detail.session_timer_min) * 60;
                    var temp_elapsed_seconds = Convert.ToInt32(GlobalVar.session_detail.session_timer_elapsed_min);

                    TimeSpan interval_total_mins_timeSpan = TimeSpan.FromSeconds(temp_total_seconds);
                    TimeSpan interval_elapsed_mins_timeSpan = TimeSpan.FromSeconds(temp_elapsed_seconds);
                    // The hh specifier shows only the hours part of the TimeSpan, so whole days
                    // are not shown. Without a timer, both strings stay null and the time fields
                    // are left empty.
                    totalMinsString = interval_total_mins_timeSpan.ToString(@"hh\:mm\:ss");
                    elapsedTime = interval_elapsed_mins_timeSpan.ToString(@"hh\:mm\:ss");


                }

            }
            else
            {
                // On the dashboard path the question count and score come from the stored session
                // rather than from the question list. session_obtained_score is taken as a
                // percentage and tested against the same pass mark of 80.
                _total_q = GlobalVar.session_detail.session_take_questions.ToString();
                _examTitle = GlobalVar.exam_file_detail.file_vendor + " " + GlobalVar.exam_file_detail.file_code + " (" + GlobalVar.exam_file_detail.file_desc + ")";
                _yourScoreCorrect = Convert.ToDouble(GlobalVar.session_detail.session_obtained_score);

                if (_yourScoreCorrect <= 10)
                {
                    _yourScorePrec = 5;
                }
                else
                {
                    _yourScorePrec = _yourScoreCorrect;
                }

                if (_yourScoreCorrect == 0)
                {
                    _yourScoreText = "0";
                }
                else
                {
                    _yourScoreText = _yourScoreCorrect.ToString() + "0";
                }



                if (GlobalVar.session_detail.session_timer_on == 1)
                {
                    var temp_total_seconds = Convert.ToInt32(GlobalVar.session_detail.session_timer_min) * 60;
                    var temp_elapsed_seconds = Convert.ToInt32(GlobalVar.session_detail.session_timer_elapsed_min);

                    TimeSpan interval_total_mins_timeSpan = TimeSpan.FromSeconds(temp_total_seconds);
                    TimeSpan interval_elapsed_mins_timeSpan = TimeSpan.FromSeconds(temp_elapsed_seconds);
                    totalMinsString = interval_total_mins_timeSpan.ToString(@"hh\:mm\:ss");
                    elapsedTime = interval_elapsed_mins_timeSpan.ToString(@"hh\:mm\:ss");



                }



                // The JSON has the shape written by exit_result_btn_Click, a "sections" array of
                // objects with sec_name, sec_total_q and sec_prec_correct. A null value means no
                // topics existed when it was saved, which leads to the "Without Section" row.
                if (GlobalVar.session_detail.session_sectiions_json != null)
                {
                    JObject jObject_json = JObject.Parse(GlobalVar.session_detail.session_sectiions_json);
                    int y = 1;
                    foreach (var x in jObject_json["sections"].Children())
                    {
                        // Sections are saved even when they have no questions, so zero-count
                        // entries are skipped here as text. This keeps the numbering the same as
                        // on the exam path.
                        if (x["sec_total_q"].ToString() != "0")
                        {
                            SectionsResultViewModel qrS = new SectionsResultViewModel();
                            qrS.sec_title = y.ToString() + ". " + x["sec_name"].ToString();
                            qrS.sec_questions = x["sec_total_q"].ToString();
                            qrS.sec_prec = x["sec_prec_correct"].ToString() + "%";
                            sections_details.Add(qrS);

                            y++;
                        }
                    }
                }
                else
                {
                    SectionsResultViewModel qrS = new SectionsResultViewModel();
                    qrS.sec_title = "Without Section";
                    qrS.sec_questions = _total_q;
                    qrS.sec_prec = _yourScoreCorrect.ToString() + "%";
                    sections_details.Add(qrS);
                }

            }

            string temp_date_time = null;
            // The start time is optional. When it is null the date field stays empty.
            if (GlobalVar.session_detail.session_exam_start_time != null)
            {
                DateTime dateTime = dl.UnixTimeStampToDateTime(Convert.ToInt64(GlobalVar.session_detail.session_exam_start_time));
                // Formats with the current culture and a 12-hour clock, for example "Mar 05, 2024
                // 02:30 PM".
                temp_date_time = dateTime.ToString("MMM dd, yyyy") + " " + dateTime.ToString("hh:mm tt");
            }


            // 80 is the pass mark. The grade, score text and progress indicator are all coloured
            // green for a pass and red for a fail.
            if (_yourScoreCorrect >= 80)
            {
                yourGrade.Text = "Grade: Pass";
                yourGrade.Foreground = Brushes.Green;

                yourScore.Text = _yourScoreText;
                yourScore.Foreground = Brushes.Green;

                yourScorePrec.Value = _yourScorePrec;
                yourScorePrec.Foreground = Brushes.Green;

            }
            else
            {
                yourGrade.Text = "Grade: Fail";
                yourGrade.Foreground = Brushes.Red;

                yourScore.Text = _yourScoreText;
                yourScore.Foreground = Brushes.Red;

                yourScorePrec.Value = _yourScorePrec;
                yourScorePrec.Foreground = Brushes.Red;
            }

            examTitle.Text = _examTitle;
            candidateName.Text = GlobalVar.session_detail.session_candidate_name;
            examDateTime.Text = temp_date_time;
            totalQuestions.Text = _total_q;
            totalMins.Text = totalMinsString;
            elapsedMins.Text = elapsedTime;

            // A new list is assigned each time, so the section rows are replaced as a whole rather
            // than updated.
            sections_list.ItemsSource = sections_details;
        }

        /// <summary>
        /// After an exam, this saves the finished session and returns to the main window. From the
        /// dashboard it only closes this window, and nothing is written.
        /// </summary>
        private void exit_result_btn_Click(object sender, RoutedEventArgs e)
        {
            if (from_form == 0)
            {
                string jsonString_section = null;


                // With no topics, jsonString_section stays null and is saved as null. Show_Result
                // later reads that null as "no sections".
                if (GlobalVar.Topics_List.Count > 0)
                {
                    // Each topic becomes a "sections" entry whose counts come from the same
                    // question-list filters Show_Result uses. The percentage comes from
                    // calculate_topic_prec, so empty sections store 0 instead of dividing by zero.
                    JObject jsonObjectSECTIONS = new JObject(
                        new JProperty("sections", new JArray(from p in GlobalVar.Topics_List
                                                             select new JObject(
                                                             new JProperty("sec_id", p.section_unique_id),
                                                             new JProperty("sec_name", p.section_text),
                                                             new JProperty("sec_total_q", GlobalVar.Questions_List.Count(p1 => p1.question_topic_unique_id == p.section_unique_id)),
                                                             new JProperty("sec_prec_correct", calculate_topic_prec(GlobalVar.Questions_List.Count(p1 => p1.question_topic_unique_id == p.section_unique_id), GlobalVar.Questions_List.Count(p1 => p1.question_user_answer_correct == true && p1.question_topic_unique_id == p.section_unique_id)))))));


                    jsonString_section = jsonObjectSECTIONS.ToString();

                }

                // Comments are Base64-encoded in place on the shared question list, and null or
                // empty comments become "". After this loop the list no longer holds plain-text
                // comments, so this step must run only once, just before the JSON is built.
                foreach (var p in GlobalVar.Questions_List)
                {
                    if (p.question_comment != "" && p.question_comment != null)
                    {
                        p.question_comment = Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(p.question_comment));
                    }
                    else
                    {
                        p.question_comment = "";
                    }
                }

                string jsonString_questions = null;

                
                // Serializes each question's user state, including its answer selections, into the
                // "question" array. q_usr_map is filled only for question types 3, 4 and 5 and is
                // null for all others.
                JObject jsonObjectQUESTIONS = new JObject(
                    new JProperty("question", new JArray(from p in GlobalVar.Questions_List
                                                         select new JObject(
                                                             new JProperty("q_id", p.question_id),
                                                             new JProperty("q_u_id", p.question_unique_id),
                                                             new JProperty("q_t", p.question_type),
                                                             new JProperty("q_usr_corr", p.question_user_answer_correct),
                                                             new JProperty("q_usr_mark", p.question_marked),
                                                             new JProperty("q_usr_note", p.question_comment),
                                                             new JProperty("q_usr_map",  p.question_type == 3 || p.question_type == 4 || p.question_type == 5 ? p.question_map_user : null),
                                                             new JProperty("answers", new JArray(from x in p.XMLAnswer
                                                                                                 select new JObject(
                                                                                                            new JProperty("a_id", x.answer_id),
                                                                                                            new JProperty("a_u_id", x.answer_unique_id),
                                                                                                            new JProperty("a_usr", x.answer_user_correct)))),
                                                             new JProperty("q_usr_answered", p.question_answered)))));

                jsonString_questions = jsonObjectQUESTIONS.ToString();

                using (var context = new MyDBContext())
                {
                    // SingleOrDefault expects at most one row with this session id and throws if
                    // several match. The row must already exist, because its fields are set right
                    // after.
                    var updateSession = (from p in context.SessionExam where p.session_exam_id == GlobalVar.session_detail.session_exam_id select p).SingleOrDefault();
                    // The score saved is GlobalVar.session_detail.session_obtained_score, not the
                    // percentage computed in Show_Result.
                    updateSession.session_obtained_score = (int)(GlobalVar.session_detail.session_obtained_score);
                    // The end time is saved as a DateTime tick count in text form. Show_Result reads
                    // the start time as a Unix timestamp, so the two values use different units.
                    updateSession.session_exam_end_time = DateTime.Now.Ticks.ToString();
                    // Marks the session as ended and clears session_save and session_save_time.
                    updateSession.session_ended = 1;
                    updateSession.session_save = null;
                    updateSession.session_save_time = null;
                    updateSession.session_index = GlobalVar.session_detail.session_index;
                    // A null elapsed time leaves the stored value unchanged instead of overwriting
                    // it.
                    if(GlobalVar.session_detail.session_timer_elapsed_min != null)
                    {
                        updateSession.session_timer_elapsed_min = GlobalVar.session_detail.session_timer_elapsed_min;
                    }
                    
                    updateSession.session_sectiions_json = jsonString_section;
                    updateSession.session_json = jsonString_questions;

                    context.SaveChanges();
                }

                // Resets the review mode before the main window opens.
                GlobalVar.start_detail.review_type_global = 0;

                // Hides every window of the application, this one included, before the new main
                // window is shown.
                CloseAllWindows();

                new MainWindow().Show();
            }
            else
            {
                this.Close();
            }
        }

        private void CloseAllWindows()
        {
            // Loops over Application.Current.Windows from the last index down and calls Hide on
            // each, so the windows are hidden but not closed.
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                Application.Current.Windows[i].Hide();
        }

        /// <summary>
        /// Returns a whole-number percentage for the section JSON, or 0 when the section has no
        /// questions. Rounding halves to even means 2 of 3 gives 66.67, which becomes 67, and 1 of
        /// 8 gives 12.5, which becomes 12.
        /// </summary>
        private long calculate_topic_prec(double total_sec_q, double total_sec_correct_q)
        {
            if (total_sec_q == 0)
                return 0;
            var q_prec = Math.Round(100 * total_sec_correct_q / total_sec_q);
            return Convert.ToInt64(q_prec);
        }

        

        /// <summary>
        /// Each review handler sets from_window_global to 1 and review_type_global to a filter code
        /// before creating ExamWindow. Across the five handlers the codes are 0 for all, 1 for
        /// incomplete, 2 for marked, 3 for noted and 4 for incorrect.
        /// </summary>
        private void reviewNoted_Click(object sender, RoutedEventArgs e)
        {
            // Other windows are hidden before the flags are set and the new ExamWindow is shown.
            // This window is then hidden too, and it is not closed.
            CloseAllWindows();
            GlobalVar.start_detail.from_window_global = 1;
            GlobalVar.start_detail.review_type_global = 3;
            new ExamWindow().Show();
            this.Hide();
        }

        private void reviewMarked_Click(object sender, RoutedEventArgs e)
        {
            CloseAllWindows();
            GlobalVar.start_detail.from_window_global = 1;
            GlobalVar.start_detail.review_type_global = 2;
            new ExamWindow().Show();
            this.Hide();
        }

        private void reviewMIncomplete_Click(object sender, RoutedEventArgs e)
        {
            CloseAllWindows();
            GlobalVar.start_detail.from_window_global = 1;
            GlobalVar.start_detail.review_type_global = 1;
            new ExamWindow().Show();
            this.Hide();
        }

        private void reviewAll_Click(object sender, RoutedEventArgs e)
        {
            CloseAllWindows();
            GlobalVar.start_detail.from_window_global = 1;
            GlobalVar.start_detail.review_type_global = 0;
            new ExamWindow().Show();
            this.Hide();
        }

        private void reviewIncorrect_Click(object sender, RoutedEventArgs e)
        {
            CloseAllWindows();
            GlobalVar.start_detail.from_window_global = 1;
            GlobalVar.start_detail.review_type_global = 4;
            new ExamWindow().Show();
            this.Hide();
        }
    }
}
