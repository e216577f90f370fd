// Stand-in for the browser component (a renderer that no registry serves): only the members that
// ExamWindow calls. Its view draws nothing and runs no script; it only keeps the page it is given
// and the objects handed to the page's window.
using System.Collections.Generic;
using System.Windows.Controls;

namespace DotNetBrowser
{
    public class BrowserView : Control
    {
        private string html;
        private Dictionary<string, object> window_objects = new Dictionary<string, object>();

        /// <summary>
        /// Shows the page (here: keeps it).
        /// </summary>
        public void LoadHtml(string html)
        {
            this.html = html;
        }

        /// <summary>
        /// Makes value reachable from the page's script as window.name (here: keeps it).
        /// </summary>
        public void SetWindowObject(string name, object value)
        {
            window_objects[name] = value;
        }
    }
}
