using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValmeTix
{
    /// <summary>
    /// Builds the html page of one question for the exam window's browser view. It touches no WPF
    /// type, so it can be run without the window.
    /// </summary>
    class QuestionPage
    {
        /// <summary>
        /// q_index is the answer list's row of the question; the page's script sends it back with
        /// each change of an answer. show_answer marks the answers correct/incorrect and shows the
        /// explanation; review disables the inputs.
        /// </summary>
        public string Build(XMLQuestionsListViewModel question, int q_index, XMLSectionViewModel topic, long text_size, bool show_answer, bool review)
        {
            StringBuilder page = new StringBuilder();
            page.Append("<html><head>");
            page.Append(new JqueryCss().get_css());
            page.Append("</head><body style=\"font-size:" + Text_size_percent(text_size) + "%\">");

            if (topic != null && string.IsNullOrWhiteSpace(topic.section_overview) == false)
            {
                page.Append("<div class=\"topic-overview\">" + topic.section_overview + "</div>");
            }

            page.Append("<div class=\"question-div\">" + question.question_html + "</div>");

            // The answers the user picked, by unique id, from the last report of the page.
            List<string> picked = new List<string>();
            if (string.IsNullOrEmpty(question.question_map_user) == false)
            {
                JObject map = JObject.Parse(question.question_map_user);
                if (map["answers"] != null)
                {
                    foreach (var el in map["answers"].Children())
                    {
                        if (el["answer_by_user"].ToString().ToLower() == "true")
                        {
                            picked.Add(el["answer_id"].ToString());
                        }
                    }
                }
            }

            string input_type = "checkbox";
            string container = "multiple-container";
            if (question.question_type == 1)
            {
                input_type = "radio";
                container = "single-container";
            }

            page.Append("<div class=\"answer-class\">");
            foreach (var answer in question.XMLAnswer.OrderBy(p => p.answer_id))
            {
                bool is_picked = picked.Contains(answer.answer_unique_id);
                string label_class = container;
                if (show_answer)
                {
                    if (answer.answer_correct == 1)
                    {
                        label_class += " correct";
                    }
                    else if (is_picked)
                    {
                        label_class += " incorrect";
                    }
                }
                page.Append("<label class=\"" + label_class + "\">");
                page.Append("<input type=\"" + input_type + "\" name=\"answer\" class=\"answer-input\"" +
                    " data-answer-id=\"" + WebUtility.HtmlEncode(answer.answer_unique_id) + "\"" +
                    " data-answer-correct=\"" + answer.answer_correct + "\"" +
                    (is_picked ? " checked" : "") +
                    (review ? " disabled" : "") + ">");
                page.Append("<span class=\"checkmark\"></span>");
                page.Append(answer.answer_html);
                page.Append("</label>");
            }
            page.Append("</div>");

            page.Append("<div class=\"explaination-div " + (show_answer ? "show" : "hide") + "\">" + question.question_explaination + "</div>");

            // On each change the page reports every answer's pick in the shape that
            // DotNetMessage.get_message reads.
            page.Append("<script>" +
                "function send_answers() {" +
                "    var inputs = document.querySelectorAll('input.answer-input');" +
                "    var answers = [];" +
                "    var a_is_correct = true;" +
                "    for (var i = 0; i < inputs.length; i++) {" +
                "        var answer_correct = parseInt(inputs[i].getAttribute('data-answer-correct'));" +
                "        if (inputs[i].checked != (answer_correct == 1)) { a_is_correct = false; }" +
                "        answers.push({ answer_id: inputs[i].getAttribute('data-answer-id'), answer_correct: answer_correct, answer_by_user: inputs[i].checked });" +
                "    }" +
                "    var obj = { q_index: " + q_index + ", q_id: " + JsonConvert.ToString(question.question_unique_id) + ", q_type: " + question.question_type + ", a_is_correct: a_is_correct, answers: answers };" +
                "    window.dotNetMessage.get_message(JSON.stringify(obj));" +
                "}" +
                "var all_inputs = document.querySelectorAll('input.answer-input');" +
                "for (var j = 0; j < all_inputs.length; j++) { all_inputs[j].addEventListener('change', send_answers); }" +
                "</script>");

            page.Append("</body></html>");
            return page.ToString();
        }

        /// <summary>
        /// The option's text size as a percentage: 9, 11, 13 and 15 mean 90, 100, 110 and 125 as
        /// OptionsWindow maps them; any value it does not know gives 100.
        /// </summary>
        private long Text_size_percent(long text_size)
        {
            switch (text_size)
            {
                case 67:
                case 75:
                case 90:
                case 100:
                case 110:
                case 125:
                case 150:
                    return text_size;
                case 9:
                    return 90;
                case 13:
                    return 110;
                case 15:
                    return 125;
                default:
                    return 100;
            }
        }
    }
}
