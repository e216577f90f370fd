/*
 * Parses a JSON message about a user's answer to one question, records the result on the matching
 * entry in GlobalVar.Questions_List and sends a short answer text to the exam window. For question
 * types "1" and "2" each listed option is flagged with the user's choice and the text is built
 * from dl.getAlphabet for the positions of the picked options. Types "3" to "6" get a fixed
 * bracketed label.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace ValmeTix
{
    public class DotNetMessage
    {
        DatalayerClass dl;
        public void get_message(string message)
        {
            // A null message is ignored and the exam window is not updated.
            if (message != null)
            {
                int q_index;
                bool answer_correct_user;
                JObject jData = JObject.Parse(message);
                // answer_text stays null when no option is picked or the type is not matched, and
                // null is what reaches the answer list.
                string answer_text = null, q_type, q_id = null, a_id = null;
                q_index = System.Convert.ToInt32(jData["q_index"]);
                q_id = jData["q_id"].ToString();
                q_type = jData["q_type"].ToString();
                // Convert.ToBoolean on the token's string accepts "True" or "False" in any case;
                // any other text throws FormatException.
                answer_correct_user = System.Convert.ToBoolean(jData["a_is_correct"].ToString());
                // If no question has this q_id, ql is null and the next line throws. More than one
                // match makes SingleOrDefault throw.
                XMLQuestionsListViewModel ql = (from p in GlobalVar.Questions_List where p.question_unique_id == q_id select p).SingleOrDefault();
                // The whole raw message is kept on the question, not only the parsed fields.
                ql.question_map_user = message;
                ql.question_user_answer_correct = answer_correct_user;
                ql.question_answered = true;
                if (q_type == "1")
                {
                    // i is the option's position in the message's answers array, not its id.
                    int i = 0;
                    foreach (var el in jData["answers"].Children())
                    {
                        a_id = el["answer_id"].ToString();
                        bool answer_correct_user_a = System.Convert.ToBoolean(el["answer_by_user"].ToString());
                        ql.XMLAnswer.Where(p => p.answer_unique_id == a_id).SingleOrDefault().answer_user_correct = answer_correct_user_a;
                        if (answer_correct_user_a == true)
                        {
                            // Concatenating onto a null string starts from empty, so if options 0
                            // and 2 are picked the text becomes getAlphabet(0) followed by
                            // getAlphabet(2).
                            answer_text += dl.getAlphabet(i);
                        }
                        i++;
                    }
                }
                else if (q_type == "2")
                {
                    // This branch does the same as type "1".
                    int i = 0;
                    foreach (var el in jData["answers"].Children())
                    {
                        a_id = el["answer_id"].ToString();
                        bool answer_correct_user_a = System.Convert.ToBoolean(el["answer_by_user"].ToString());
                        ql.XMLAnswer.Where(p => p.answer_unique_id == a_id).SingleOrDefault().answer_user_correct = answer_correct_user_a;
                        if (answer_correct_user_a == true)
                        {
                            answer_text += dl.getAlphabet(i);
                        }
                        i++;
                    }
                }
                else if (q_type == "3")
                {
                    answer_text = "[DRAG DROP]";
                }
                else if (q_type == "4")
                {
                    answer_text = "[HOT SPOT]";
                }
                else if (q_type == "5")
                {
                    answer_text = "[FILL BLANK]";
                }
                else if (q_type == "6")
                {
                    answer_text = "[SIMULATION]";
                }
                // q_index selects the row in the exam window's answer list that shows answer_text.
                ExamWindow._ExamForm.Change_answer_text(q_index, answer_text);
            }

        }


        public DotNetMessage()
        {
            // The DatalayerClass created here supplies the letters used by get_message.
            dl = new DatalayerClass();
        }
    }
}
