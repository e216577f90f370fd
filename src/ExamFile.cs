using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace ValmeTix
{
    /// <summary>
    /// One imported exam file; dates are Unix seconds in text, the expiry date and the activation
    /// record are stored encrypted as the activation server sends them.
    /// </summary>
    public class ExamFile
    {
        [Key]
        public long file_id { get; set; }
        public string file_name { get; set; }
        public string file_folder_name { get; set; }
        public long file_exam_id { get; set; }
        public string file_code { get; set; }
        public string file_vendor { get; set; }
        public string file_desc { get; set; }
        public string file_version { get; set; }
        public long file_type { get; set; }
        public long file_quesions { get; set; }
        public long file_sections { get; set; }
        public string file_section_json { get; set; }
        public string file_buy_link { get; set; }
        public string file_added_date { get; set; }
        public long file_activated { get; set; }
        public string file_activated_date { get; set; }
        public string file_purchase_key { get; set; }
        public string file_activation_key { get; set; }
        public string file_activation_key_r { get; set; }
        public string file_account_email { get; set; }
        public string file_expiry_date { get; set; }
    }

    /// <summary>
    /// One exam session of a file, finished (session_ended 1) or paused (session_save 1).
    /// </summary>
    public class SessionExam
    {
        [Key]
        public long session_exam_id { get; set; }
        public long file_id { get; set; }
        public string session_exam_start_time { get; set; }
        public string session_exam_end_time { get; set; }
        public string session_candidate_name { get; set; }
        public long? session_passing_score { get; set; }
        public long? session_obtained_score { get; set; }
        public long session_shuffle_options { get; set; }
        public long session_shuffle_questions { get; set; }
        public long? session_timer_on { get; set; }
        public long? session_timer_min { get; set; }
        public long? session_timer_elapsed_min { get; set; }
        public long? session_save { get; set; }
        public string session_save_time { get; set; }
        public long session_take_questions { get; set; }
        public long session_type { get; set; }
        public long session_enable_show_answer_btn { get; set; }
        public string session_sectiions_json { get; set; }
        public string session_json { get; set; }
        public string session_range { get; set; }
        public long session_index { get; set; }
        public long? session_ended { get; set; }
        /// <summary>
        /// The sections chosen at setup, as JSON of SessionSectionsListViewModel.
        /// </summary>
        public string session_selected_sections { get; set; }
    }

    /// <summary>
    /// The options; only the row with option_id 1 is used.
    /// </summary>
    [PrimaryKey(nameof(option_id))]
    public class MainOption : OptionsViewModel
    {
    }
}
