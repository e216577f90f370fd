using System;

namespace ValmeTix
{
    /// <summary>
    /// An exam file row as the windows read it, with its expiry decrypted into
    /// file_expiry_date_temp.
    /// </summary>
    public class ExamFileViewModel
    {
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
        public DateTime file_expiry_date_temp { get; set; }
    }
}
