using System.Collections.Generic;

namespace ValmeTix
{
    /// <summary>
    /// The running session, shared by the dashboard, the exam window and the result window.
    /// </summary>
    public static class GlobalVar
    {
        public static List<XMLQuestionsListViewModel> Questions_List = new List<XMLQuestionsListViewModel>();
        public static List<XMLSectionViewModel> Topics_List = new List<XMLSectionViewModel>();
        public static SessionExamViewModel session_detail;
        public static XMLExamDetailViewModel exam_detail;
        public static ExamFileViewModel exam_file_detail;
        public static StartDetailViewModel start_detail = new StartDetailViewModel();
    }

    /// <summary>
    /// from_window_global: 0 takes the session, 1 reviews it; review_type_global: 0 all,
    /// 1 incomplete, 2 marked, 3 noted, 4 incorrect.
    /// </summary>
    public class StartDetailViewModel
    {
        public int from_window_global { get; set; }
        public int review_type_global { get; set; }
    }
}
