/*
 * Shows a session question by question in an embedded browser, beside a list with one row per
 * shown question for its answer letters and its mark. The constructor reads the shared state in
 * GlobalVar, picks the questions (all of them, or a review filter), builds the rows and opens the
 * first page. Show_question and Load_page then redraw the page on every move, and the page sends
 * changed answers back through DotNetMessage into Change_answer_text. Pause writes the session
 * into its SessionExam row, End scores it and opens the result window, and the leaving flag tells
 * Window_Closed whether it must still open the next window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DotNetBrowser;
using Newtonsoft.Json.Linq;

namespace ValmeTix
{
    /// <summary>
    /// Interaction logic for ExamWindow.xaml
    /// </summary>
    public partial class ExamWindow : Window
    {
        /// <summary>
        /// Set to each ExamWindow as it is constructed, so it holds the one built last.
        /// </summary>
        public static ExamWindow _ExamForm;

        MainModel md = new MainModel();
        DatalayerClass dl = new DatalayerClass();
        /// <summary>
        /// One builder is reused for every question; what its Build returns is what the browser
        /// view loads.
        /// </summary>
        QuestionPage _page = new QuestionPage();
        BrowserView browserView = new BrowserView();
        /// <summary>
        /// Replaced in the constructor by options row 1 from the database.
        /// </summary>
        private OptionsViewModel all_options = new OptionsViewModel();

        // The questions of the answer list: all of them when taking the session, the ones that the
        // review type selects when reviewing. A row's index is the q_index its page is built with.
        List<XMLQuestionsListViewModel> shown_questions;
        /// <summary>
        /// Kept parallel to shown_questions: row i belongs to question i, and answers_list is bound
        /// to this list.
        /// </summary>
        List<ExamAnswerRow> answer_rows = new List<ExamAnswerRow>();
        /// <summary>
        /// An index into shown_questions and answer_rows, not into GlobalVar.Questions_List.
        /// </summary>
        int current_index;
        /// <summary>
        /// Set once in the constructor from from_window_global and never changed afterwards.
        /// </summary>
        bool review;
        /// <summary>
        /// Cleared on every move, so the Show answer button reveals the answer of the current
        /// question only.
        /// </summary>
        bool show_answer;
        // Set by End and Pause (and the timer), which show the next window themselves.
        bool leaving;
        /// <summary>
        /// Created only when a timed session is being taken, so it stays null otherwise; hence the
        /// null checks before each Stop.
        /// </summary>
        DispatcherTimer timer;

        /// <summary>
        /// from_window_global 0 takes the session in GlobalVar, 1 reviews it with the filter of
        /// review_type_global (0 all, 1 incomplete, 2 marked, 3 noted, 4 incorrect).
        /// </summary>
        public ExamWindow()
        {
            InitializeComponent();
            _ExamForm = this;
            all_options = md.GetAllOptions();
            review = GlobalVar.start_detail.from_window_global == 1;

            if (review)
            {
                switch (GlobalVar.start_detail.review_type_global)
                {
                    case 1:
                        // Incomplete means question_answered is false.
                        shown_questions = GlobalVar.Questions_List.Where(p => p.question_answered == false).ToList();
                        break;
                    case 2:
                        shown_questions = GlobalVar.Questions_List.Where(p => p.question_marked == true).ToList();
                        break;
                    case 3:
                        shown_questions = GlobalVar.Questions_List.Where(p => p.question_noted == true).ToList();
                        break;
                    case 4:
                        shown_questions = GlobalVar.Questions_List.Where(p => p.question_user_answer_correct == false).ToList();
                        break;
                    default:
                        // Any other review type, 0 included, shows every question.
                        shown_questions = GlobalVar.Questions_List.ToList();
                        break;
                }
            }
            else
            {
                shown_questions = GlobalVar.Questions_List.ToList();
            }

            foreach (var question in shown_questions)
            {
                ExamAnswerRow row = new ExamAnswerRow();
                // The number comes from the position in the full list, so a filtered review keeps
                // the real numbers: if only the 3rd and 7th questions are marked, the two rows
                // show 3 and 7.
                row.q_number = GlobalVar.Questions_List.IndexOf(question) + 1;
                // Fills in answers that were already recorded, as on a resumed session or in a
                // review.
                row.q_answer = Answer_letters(question);
                row.q_mark = Mark_text(question);
                answer_rows.Add(row);
            }
            // The rows raise PropertyChanged, so later changes to q_answer and q_mark reach the
            // list without setting ItemsSource again.
            answers_list.ItemsSource = answer_rows;

            examTitle.Text = GlobalVar.exam_detail.exam_vendor + " " + GlobalVar.exam_detail.exam_code + " (" + GlobalVar.exam_detail.exam_desc + ")";

            if (all_options.option_prev_btn == 1)
            {
                prev_btn.Visibility = Visibility.Visible;
            }
            else
            {
                prev_btn.Visibility = Visibility.Collapsed;
            }

            // Follows the setting stored with the session at setup, not the current options.
            if (GlobalVar.session_detail.session_enable_show_answer_btn == 1)
            {
                show_answer_btn.Visibility = Visibility.Visible;
            }
            else
            {
                show_answer_btn.Visibility = Visibility.Collapsed;
            }

            // A review has nothing to save, so Pause is hidden there whatever the options say.
            if (all_options.option_pause_btn == 1 && review == false)
            {
                pause_btn.Visibility = Visibility.Visible;
            }
            else
            {
                pause_btn.Visibility = Visibility.Collapsed;
            }

            if (review)
            {
                end_btn.Content = "Close";
            }

            // The page reports each change of an answer to window.dotNetMessage.
            browserHost.Content = browserView;
            // Registered once here; every later LoadHtml uses this same browser view.
            browserView.SetWindowObject("dotNetMessage", new DotNetMessage());

            if (review == false && GlobalVar.session_detail.session_timer_on == 1)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += timer_Tick;
                // Shows the remaining time at once rather than a second later at the first tick.
                Show_time_left();
                timer.Start();
            }

            // A resumed session starts where it was paused.
            int start_index = 0;
            if (review == false)
            {
                // session_index is 0 for a new session and the saved position for a resumed one; a
                // review always starts at its first shown question.
                start_index = (int)GlobalVar.session_detail.session_index;
            }
            // An empty filter, such as a review of marked questions when none is marked, loads no
            // page, since Show_question indexes answer_rows.
            if (shown_questions.Count > 0)
            {
                Show_question(start_index);
            }
        }

        /// <summary>
        /// Called by DotNetMessage from the page's thread: puts the answer text on row q_index.
        /// </summary>
        public void Change_answer_text(int q_index, string answer_text)
        {
            // The rows are bound to the list, so they are changed on the window's thread; q_index
            // is the index the page was built with, which is the row's index here.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                answer_rows[q_index].q_answer = answer_text;
            }));
        }

        private void Show_question(int index)
        {
            // Set before Load_page, which reads it to pick the question.
            current_index = index;
            show_answer = false;
            notePanel.Visibility = Visibility.Collapsed;
            Load_page();

            // Uses the row's real number and the full total, so a filtered review still reads like
            // "Question 7 of 50".
            questionNumber.Text = "Question " + answer_rows[index].q_number + " of " + GlobalVar.Questions_List.Count;
            // This raises SelectionChanged, whose handler sees the index already equal to
            // current_index and does not load the page a second time.
            answers_list.SelectedIndex = index;
            answers_list.ScrollIntoView(answers_list.SelectedItem);
            prev_btn.IsEnabled = index > 0;
            // For example, with 5 shown questions Next is disabled at index 4.
            next_btn.IsEnabled = index < shown_questions.Count - 1;
        }

        private void Load_page()
        {
            XMLQuestionsListViewModel question = shown_questions[current_index];
            // Null when no section has the question's topic id.
            XMLSectionViewModel topic = GlobalVar.Topics_List.Where(p => p.section_unique_id == question.question_topic_unique_id).FirstOrDefault();
            // The fifth argument is true in a review or after Show answer, so the page shows the
            // correct answer; the question's row index goes along so the page can report it back.
            browserView.LoadHtml(_page.Build(question, current_index, topic, all_options.option_text_size, review || show_answer, review));
        }

        /// <summary>
        /// The letters of the picked answers (as DotNetMessage makes them), for a question answered
        /// before this window was opened.
        /// </summary>
        private string Answer_letters(XMLQuestionsListViewModel question)
        {
            // Stays null when nothing is picked, leaving the row's answer column empty.
            string answer_text = null;
            // Choice questions list the letters of the picked answers in answer_id order: with
            // answer ids 5, 6, 7 and 8 and the second and fourth picked, the text is "BD".
            if (question.question_type == 1 || question.question_type == 2)
            {
                int i = 0;
                foreach (var answer in question.XMLAnswer.OrderBy(p => p.answer_id))
                {
                    if (answer.answer_user_correct == true)
                    {
                        answer_text += dl.getAlphabet(i);
                    }
                    i++;
                }
            }
            else if (question.question_answered)
            {
                // Other types have no letters, so an answered question shows only a tag for its
                // type.
                if (question.question_type == 3)
                {
                    answer_text = "[DRAG DROP]";
                }
                else if (question.question_type == 4)
                {
                    answer_text = "[HOT SPOT]";
                }
                else if (question.question_type == 5)
                {
                    answer_text = "[FILL BLANK]";
                }
                else if (question.question_type == 6)
                {
                    answer_text = "[SIMULATION]";
                }
            }
            return answer_text;
        }

        private string Mark_text(XMLQuestionsListViewModel question)
        {
            // question_marked is compared with true, so null counts as not marked.
            if (question.question_marked == true)
            {
                return "Marked";
            }
            return "";
        }

        /// <summary>
        /// Shows the time left and answers it in seconds.
        /// </summary>
        private long Show_time_left()
        {
            // session_timer_min is in minutes while session_timer_elapsed_min counts seconds: 60
            // minutes with 125 seconds used gives 3475 seconds, shown as 00:57:55.
            long seconds_left = GlobalVar.session_detail.session_timer_min.GetValueOrDefault() * 60 - GlobalVar.session_detail.session_timer_elapsed_min.GetValueOrDefault();
            if (seconds_left < 0)
            {
                // Once the time is used up the display stays at zero instead of going negative.
                seconds_left = 0;
            }
            timeLeft.Text = "Time left: " + TimeSpan.FromSeconds(seconds_left).ToString(@"hh\:mm\:ss");
            return seconds_left;
        }

        /// <summary>
        /// session_timer_elapsed_min holds seconds; the session ends by itself when the time is up.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // The count is kept in the shared session, so Pause stores the seconds used and a
            // resumed session goes on from there.
            GlobalVar.session_detail.session_timer_elapsed_min = GlobalVar.session_detail.session_timer_elapsed_min.GetValueOrDefault() + 1;
            if (Show_time_left() == 0)
            {
                End_session();
            }
        }

        private void answers_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips -1 (no selection) and the reselection that Show_question makes itself.
            if (answers_list.SelectedIndex >= 0 && answers_list.SelectedIndex != current_index)
            {
                Show_question(answers_list.SelectedIndex);
            }
        }

        private void prev_btn_Click(object sender, RoutedEventArgs e)
        {
            if (current_index > 0)
            {
                Show_question(current_index - 1);
            }
        }

        private void next_btn_Click(object sender, RoutedEventArgs e)
        {
            if (current_index < shown_questions.Count - 1)
            {
                Show_question(current_index + 1);
            }
        }

        private void mark_btn_Click(object sender, RoutedEventArgs e)
        {
            XMLQuestionsListViewModel question = shown_questions[current_index];
            // Toggles the mark; a null mark counts as unmarked, so the first press marks the
            // question.
            question.question_marked = question.question_marked != true;
            // The row at the same index belongs to this question.
            answer_rows[current_index].q_mark = Mark_text(question);
        }

        private void note_btn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the editor on the note already stored for the question.
            noteText.Text = shown_questions[current_index].question_comment;
            notePanel.Visibility = Visibility.Visible;
            noteText.Focus();
        }

        private void note_save_btn_Click(object sender, RoutedEventArgs e)
        {
            XMLQuestionsListViewModel question = shown_questions[current_index];
            question.question_comment = noteText.Text.Trim();
            // An empty note clears the noted flag, so a review of noted questions leaves it out.
            question.question_noted = question.question_comment != "";
            notePanel.Visibility = Visibility.Collapsed;
        }

        private void note_cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            // Discards the edit; the text box is filled again from the question when the editor
            // next opens.
            notePanel.Visibility = Visibility.Collapsed;
        }

        private void show_answer_btn_Click(object sender, RoutedEventArgs e)
        {
            show_answer = true;
            // Reloads the same question with its answer shown, until the next move.
            Load_page();
        }

        /// <summary>
        /// Saves the session for later in its SessionExam row and returns to the dashboard. The
        /// questions JSON is the shape ResultWindow writes; the notes are encoded in the JSON only.
        /// </summary>
        private void pause_btn_Click(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                // Stopped first, so no tick can end the session while it is being saved.
                timer.Stop();
            }
            GlobalVar.session_detail.session_index = current_index;

            // Every question of the full list goes into the JSON, not only the shown ones. Notes
            // are Base64 of their UTF-8 text, or "" when empty; the user's map is written for
            // types 3, 4 and 5 and null for the rest.
            JObject jsonObjectQUESTIONS = new JObject(
                new JProperty("question", new JArray(from p in GlobalVar.Questions_List
                                                     select new JObject(
                                                         new JProperty("q_id", p.question_id),
                                                         new JProperty("q_u_id", p.question_unique_id),
                                                         new JProperty("q_t", p.question_type),
                                                         new JProperty("q_usr_corr", p.question_user_answer_correct),
                                                         new JProperty("q_usr_mark", p.question_marked),
                                                         new JProperty("q_usr_note", p.question_comment != "" && p.question_comment != null ? Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(p.question_comment)) : ""),
                                                         new JProperty("q_usr_map", p.question_type == 3 || p.question_type == 4 || p.question_type == 5 ? p.question_map_user : null),
                                                         new JProperty("answers", new JArray(from x in p.XMLAnswer
                                                                                             select new JObject(
                                                                                                        new JProperty("a_id", x.answer_id),
                                                                                                        new JProperty("a_u_id", x.answer_unique_id),
                                                                                                        new JProperty("a_usr", x.answer_user_correct)))),
                                                         new JProperty("q_usr_answered", p.question_answered)))));

            using (MyDBContext db = new MyDBContext())
            {
                // The row that the dashboard added when the session started.
                var updateSession = db.SessionExam
                    .Where(p => p.session_exam_id == GlobalVar.session_detail.session_exam_id)
                    .SingleOrDefault();
                updateSession.session_save = 1;
                // Saved as Unix seconds in text, like the other times of the row.
                updateSession.session_save_time = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
                updateSession.session_index = current_index;
                updateSession.session_timer_elapsed_min = GlobalVar.session_detail.session_timer_elapsed_min;
                updateSession.session_json = jsonObjectQUESTIONS.ToString();
                db.SaveChanges();
            }

            // Tells Window_Closed that the next window is already open, so no second dashboard
            // appears.
            leaving = true;
            new MainWindow().Show();
            this.Close();
        }

        private void end_btn_Click(object sender, RoutedEventArgs e)
        {
            if (review)
            {
                // In a review Close goes through Window_Closed, which picks the window to return
                // to.
                this.Close();
            }
            else if (MessageBox.Show("Do you want to end the exam?", "End exam", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes && leaving == false)
            {
                End_session();
            }
        }

        /// <summary>
        /// Scores the session (rounded percentage of correct questions), shows the result and
        /// leaves.
        /// </summary>
        private void End_session()
        {
            if (timer != null)
            {
                // Stopped so no further tick can call End_session again.
                timer.Stop();
            }
            double q_correct = Convert.ToDouble(GlobalVar.Questions_List.Count(p => p.question_user_answer_correct));
            // The score counts correct answers over the full list: 37 of 50 gives 74, 2 of 3 gives
            // 66.67 and rounds to 67. Math.Round rounds halves to even, so 1 of 8 (12.5) gives 12.
            GlobalVar.session_detail.session_obtained_score = Convert.ToInt64(Math.Round(100 * q_correct / GlobalVar.Questions_List.Count));
            GlobalVar.session_detail.session_index = current_index;

            leaving = true;
            // 0 as for a session just ended; the dashboard passes 1 to show a stored result.
            new ResultWindow(0).Show();
            this.Close();
        }

        /// <summary>
        /// Closing the window itself: a review returns to the result after a session, or to the
        /// dashboard for a past session; taking a session returns to the dashboard.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
            }
            // Only when the window was closed from its title bar or by Close in a review; End and
            // Pause have already opened the next window.
            if (leaving == false)
            {
                if (review && GlobalVar.session_detail.session_exam_end_time == null)
                {
                    new ResultWindow(0).Show();
                }
                else
                {
                    new MainWindow().Show();
                }
            }
        }
    }

    /// <summary>
    /// One row of the exam window's answer list.
    /// </summary>
    public class ExamAnswerRow : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields of the two properties that notify the answer list.
        /// </summary>
        private string answer;
        private string mark;

        /// <summary>
        /// Set once when the row is built, so it raises no change notice.
        /// </summary>
        public int q_number { get; set; }

        public string q_answer
        {
            get { return answer; }
            set { answer = value; Changed("q_answer"); }
        }

        public string q_mark
        {
            get { return mark; }
            set { mark = value; Changed("q_mark"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the bound list which column of this row changed.
        /// </summary>
        private void Changed(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
