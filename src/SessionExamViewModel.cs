/*
 * Declares a session record that combines file fields with session settings, scores, timer values
 * and stored state, plus a three-string section entry of which the session holds a list.
 */
using System.Collections.Generic;
using System.Windows;

namespace ValmeTix
{
    public class SessionExamViewModel
    {
        public long file_id { get; set; }
        public string? file_code { get; set; }
        public string? file_vendor { get; set; }
        public string? file_desc { get; set; }
        public long file_type { get; set; }
        public string? file_version { get; set; }
        public long session_exam_id { get; set; }
        /// <summary>
        /// Start, end and save times are held as strings, not date types, so any time arithmetic
        /// needs parsing first.
        /// </summary>
        public string session_exam_start_time { get; set; }
        public string session_exam_end_time { get; set; }
        public string session_candidate_name { get; set; }
        /// <summary>
        /// Scores, timer values and the save flag are nullable longs, so null has to be handled
        /// separately from zero.
        /// </summary>
        public long? session_passing_score { get; set; }
        public long? session_obtained_score { get; set; }
        public long session_shuffle_options { get; set; }
        public long session_shuffle_questions { get; set; }
        public long? session_timer_on { get; set; }
        public long? session_timer_min { get; set; }
        public long? session_timer_elapsed_min { get; set; }
        public long? session_save { get; set; }
        public long session_take_questions { get; set; }
        public long session_type { get; set; }
        public long session_enable_show_answer_btn { get; set; }
        public string session_sectiions_json { get; set; }
        public string session_json { get; set; }
        public string session_range { get; set; }
        public long session_index { get; set; }
        public string session_save_time { get; set; }
        /// <summary>
        /// The list has no initializer, so it is null on a new instance until assigned.
        /// </summary>
        public List<SessionSectionsListViewModel> session_selected_sections { get; set; }

    }
    public class SessionSectionsListViewModel
    {
        public string sec_title { get; set; }
        public string sec_questions { get; set; }
        public string sec_unique_id { get; set; }

    }
}
