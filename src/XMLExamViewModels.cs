/*
 * Plain data holders with public get/set properties and no logic of their own. They hold the exam
 * element's attributes, one session question with its answers and the user's state, one topic with
 * its question totals by type, a section result row, and the activation server's reply. Only
 * XMLQuestionsListViewModel initialises a member: its XMLAnswer list starts empty rather than
 * null, while every other reference property starts as null.
 */
using System.Collections.Generic;

namespace ValmeTix
{
    /// <summary>
    /// The attributes of an exam file's exam element.
    /// </summary>
    public class XMLExamDetailViewModel
    {
        public string exam_code { get; set; }
        public string exam_vendor { get; set; }
        public string exam_desc { get; set; }
        public string exam_version { get; set; }
        public string nExamId { get; set; }
        public string nExamLink { get; set; }
        /// <summary>
        /// Numeric, unlike nExamId; the tests build files whose dbExamId equals the file record's
        /// file_exam_id, and opening a file whose record names another exam reports
        /// Error:file_forgery.
        /// </summary>
        public long dbExamId { get; set; }
        public int case_studies { get; set; }
        public int case_studies_q { get; set; }
        public int exam_total_questions { get; set; }
        public int exam_type { get; set; }
    }

    /// <summary>
    /// One question of a session with the user's answer state.
    /// </summary>
    public class XMLQuestionsListViewModel
    {
        /// <summary>
        /// Nullable; the tests expect it to hold the question's position 1, 2, … within the opened
        /// selection, not its number in the file, so q4 and q5 opened alone become 1 and 2.
        /// </summary>
        public int? question_id { get; set; }
        public string question_unique_id { get; set; }
        public string question_topic_unique_id { get; set; }
        /// <summary>
        /// The test data pairs 1 with single choice, 2 with multiple choice and 3 with drag and
        /// drop.
        /// </summary>
        public int question_type { get; set; }
        public string question_status { get; set; }
        public string question_html { get; set; }
        public string question_html_temp { get; set; }
        public string question_map { get; set; }
        /// <summary>
        /// JSON text; for types 1 and 2 it lists each answer's answer_id, answer_correct and
        /// answer_by_user, and the question page restores the user's pick from it.
        /// </summary>
        public string question_map_user { get; set; }
        public string question_explaination { get; set; }
        public bool question_answered { get; set; }
        public bool question_user_answer_correct { get; set; }
        /// <summary>
        /// Nullable, so "never set" stays apart from false.
        /// </summary>
        public bool? question_marked { get; set; }
        /// <summary>
        /// The history tests expect this to come back true when a comment is restored.
        /// </summary>
        public bool? question_noted { get; set; }
        public string question_comment { get; set; }
        public List<XMLAnswerViewModel> XMLAnswer { get; set; } = new List<XMLAnswerViewModel>();
    }

    public class XMLAnswerViewModel
    {
        public int? answer_id { get; set; }
        public string answer_unique_id { get; set; }
        public string answer_html { get; set; }
        /// <summary>
        /// 1 for a correct answer and 0 otherwise in the test data.
        /// </summary>
        public int answer_correct { get; set; }
        /// <summary>
        /// The tests set this to whether the user picked the answer, and a question counts as
        /// correct when every pick equals answer_correct == 1.
        /// </summary>
        public bool? answer_user_correct { get; set; }
    }

    /// <summary>
    /// One topic (section) of an exam file with its question totals by type.
    /// </summary>
    public class XMLSectionViewModel
    {
        public string section_id { get; set; }
        public string section_unique_id { get; set; }
        public string section_text { get; set; }
        public string section_overview { get; set; }
        public int section_total_q { get; set; }
        public int section_total_single_q { get; set; }
        public int section_total_multiple_q { get; set; }
        public int section_total_dragdrop_q { get; set; }
        public int section_total_hotspot_q { get; set; }
        public int section_total_fillblanks_q { get; set; }
        public int section_total_simulation_q { get; set; }
    }

    public class SectionsResultViewModel
    {
        public string sec_title { get; set; }
        public string sec_questions { get; set; }
        public string sec_prec { get; set; }
    }

    /// <summary>
    /// The activation server's answer.
    /// </summary>
    public class ActivationReturnViewModel
    {
        /// <summary>
        /// False when activation is refused, with te_message carrying the reason.
        /// </summary>
        public bool te_status { get; set; }
        public string te_message { get; set; }
        public string te_dec_key { get; set; }
        public string te_email { get; set; }
        public string te_expiry { get; set; }
    }
}
