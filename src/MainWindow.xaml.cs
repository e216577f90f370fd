using System.Windows;

namespace ValmeTix
{
    // TEMPORARY skeleton, replaced by the dashboard work.
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        public void Add_File_From_Single_Instance(string path)
        {
        }
    }
}
