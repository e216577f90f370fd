using System.Windows;

namespace ValmeTix
{
    // TEMPORARY skeleton, replaced by the exam window work.
    public partial class ExamWindow : Window
    {
        public static ExamWindow _ExamForm;

        public ExamWindow()
        {
            InitializeComponent();
            _ExamForm = this;
        }

        public void Change_obl_val(int q_index, string o)
        {
        }
    }
}
