/*
 * Tests QuestionPage.Build, which turns one question into a full HTML page, by checking the page
 * text and the label elements that hold the answers. The fixture question has three answers: a1 is
 * correct, and a2 is picked only inside question_map_user, because the answers' own
 * answer_user_correct stays unset. The page must therefore restore the pick from that JSON. Build
 * takes the question, its index, its topic or null, a number, and two flags that the tests use for
 * showing the answer and for review.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ValmeTix.Tests
{
    public class QuestionPageTests
    {
        // Three answers; a1 is correct, the user picked a2 (wrong).
        private static XMLQuestionsListViewModel Question(int type)
        {
            return new XMLQuestionsListViewModel
            {
                question_unique_id = "q7",
                question_topic_unique_id = "t1",
                question_type = type,
                question_html = "<p>Which one?</p>",
                question_explaination = "<p>Because a1.</p>",
                question_map_user = "{\"q_index\":4,\"q_id\":\"q7\",\"q_type\":" + type + ",\"a_is_correct\":false,\"answers\":[" +
                    "{\"answer_id\":\"a1\",\"answer_correct\":1,\"answer_by_user\":false}," +
                    "{\"answer_id\":\"a2\",\"answer_correct\":0,\"answer_by_user\":true}," +
                    "{\"answer_id\":\"a3\",\"answer_correct\":0,\"answer_by_user\":false}]}",
                XMLAnswer = new List<XMLAnswerViewModel>
                {
                    new XMLAnswerViewModel { answer_id = 1, answer_unique_id = "a1", answer_html = "<b>One</b>", answer_correct = 1 },
                    new XMLAnswerViewModel { answer_id = 2, answer_unique_id = "a2", answer_html = "<b>Two</b>", answer_correct = 0 },
                    new XMLAnswerViewModel { answer_id = 3, answer_unique_id = "a3", answer_html = "<b>Three</b>", answer_correct = 0 },
                }
            };
        }

        private static XMLSectionViewModel Topic()
        {
            return new XMLSectionViewModel { section_unique_id = "t1", section_overview = "<p>Case study</p>" };
        }

        private static List<string> Labels(string page)
        {
            // The lazy .*? takes each label up to its own closing tag, so the result has one entry
            // per answer, in page order.
            return Regex.Matches(page, "<label class=\"[^\"]*\">.*?</label>").Select(m => m.Value).ToList();
        }

        [Theory]
        [InlineData(1, "radio", "single-container")]
        [InlineData(2, "checkbox", "multiple-container")]
        public void Page_holds_the_answers_the_pick_the_hidden_explanation_and_the_report(int type, string input_type, string container)
        {
            // The index 4 reappears as q_index in the script, and the topic's overview is placed
            // in the page.
            string page = new QuestionPage().Build(Question(type), 4, Topic(), 13, false, false);

            Assert.StartsWith("<html><head><style>", page);
            Assert.Contains("font-size:110%", page);
            Assert.Contains("<p>Case study</p>", page);
            Assert.Contains("<p>Which one?</p>", page);

            // Each answer: its container, the input with its id and correct flag, then .checkmark,
            // then the answer's html.
            List<string> labels = Labels(page);
            Assert.Equal(3, labels.Count);
            string[] ids = { "a1", "a2", "a3" };
            string[] html = { "<b>One</b>", "<b>Two</b>", "<b>Three</b>" };
            for (int i = 0; i < 3; i++)
            {
                Assert.StartsWith("<label class=\"" + container + "\"><input type=\"" + input_type + "\"", labels[i]);
                // data-answer-id must come right before data-answer-correct, followed by the
                // checkmark span and the answer's raw HTML; only a1 carries correct flag 1.
                Assert.Matches("<input [^>]*data-answer-id=\"" + ids[i] + "\" data-answer-correct=\"" + (i == 0 ? 1 : 0) + "\"[^>]*><span class=\"checkmark\"></span>" + html[i] + "</label>", labels[i]);
                Assert.DoesNotContain("disabled", labels[i]);
                // No label has a correct or incorrect class while the answer is not shown.
                Assert.DoesNotContain("correct\"><input", labels[i]);
            }

            // The pick restored from question_map_user.
            Assert.Contains(" checked", labels[1]);
            Assert.DoesNotContain(" checked", labels[0]);
            Assert.DoesNotContain(" checked", labels[2]);

            // The explanation is already in the page, only with the class hide.
            Assert.Contains("<div class=\"explaination-div hide\"><p>Because a1.</p></div>", page);

            // The script reports the change in DotNetMessage's shape.
            Assert.Contains("q_index: 4, q_id: \"q7\", q_type: " + type + ", a_is_correct: a_is_correct, answers: answers", page);
            Assert.Contains("answer_id: inputs[i].getAttribute('data-answer-id'), answer_correct: answer_correct, answer_by_user: inputs[i].checked", page);
            Assert.Contains("window.dotNetMessage.get_message(JSON.stringify(obj));", page);
            Assert.Contains("addEventListener('change', send_answers)", page);
        }

        [Theory]
        [InlineData(1, "single-container", false)]
        [InlineData(2, "multiple-container", true)]
        public void Shown_answer_marks_correct_and_incorrect_and_shows_the_explanation(int type, string container, bool review)
        {
            // Index 0 with no topic; a null topic is accepted.
            string page = new QuestionPage().Build(Question(type), 0, null, 100, true, review);

            List<string> labels = Labels(page);
            // When the answer is shown, the correct a1 is marked correct, the wrongly picked a2
            // incorrect, and the unpicked wrong a3 gets no mark.
            Assert.StartsWith("<label class=\"" + container + " correct\">", labels[0]);
            Assert.StartsWith("<label class=\"" + container + " incorrect\">", labels[1]);
            Assert.StartsWith("<label class=\"" + container + "\">", labels[2]);
            Assert.Contains("<div class=\"explaination-div show\">", page);
            Assert.DoesNotContain("explaination-div hide", page);
            // Only review disables the inputs; showing the answer alone leaves them active.
            Assert.Equal(review, labels.All(l => l.Contains(" disabled")));
        }
    }
}
