/*
 * Holds a flat set of option settings as public properties: switches and sizes are typed as long,
 * and the proxy and account fields are nullable strings or a nullable long.
 */
namespace ValmeTix
{
    public class OptionsViewModel
    {
        public long option_id { get; set; }
        public long option_review_btn { get; set; }
        public long option_prev_btn { get; set; }
        public long option_show_answer_btn { get; set; }
        public long option_pause_btn { get; set; }
        public long option_shuffle_question { get; set; }
        public long option_shuffle_options { get; set; }
        public string option_default_name { get; set; }
        public long option_text_size { get; set; }
        public long option_use_proxy { get; set; }
        /// <summary>
        /// The proxy address, port and protocol can each be null, and the port is a string, so
        /// numeric use needs parsing.
        /// </summary>
        public string? option_proxy_address { get; set; }
        public string? option_proxy_port { get; set; }
        public long? option_proxy_protocol { get; set; }
        public string? option_username { get; set; }
        public string? option_password { get; set; }
    }
}
