using System;

namespace ValmeTix
{
    /// <summary>
    /// An exam file row as the windows read it, with its expiry decrypted into
    /// file_expiry_date_temp.
    /// </summary>
    public class ExamFileViewModel : ExamFile
    {
        public DateTime file_expiry_date_temp { get; set; }
    }
}
