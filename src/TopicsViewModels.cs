/*
 * Declares three string-heavy property bags for topics, questions and answers. A question holds a
 * topic id and an answer holds a question id, so they link by matching string values.
 */
namespace ValmeTix
{
    public class TopicsList
    {
        public string nTopicId { get; set; }
        public string sDescription { get; set; }
        public string nTopicNum { get; set; }
        public string nTopicContent { get; set; }
        public string nTopiUniqueId { get; set; }
        public int? nTopicTotalQ { get; set; }
    }

    public class QuestionsList
    {
        public string qtype { get; set; }
        public string qstatus { get; set; }
        public string nQuestionId { get; set; }
        public int? nQuestionNum { get; set; }
        public string nTopicId { get; set; }
        public string qContent { get; set; }
        public string qExplanation { get; set; }
    }

    public class AnswersList
    {
        public string qAnswerContent { get; set; }
        /// <summary>
        /// qCorrect and AnswerId are nullable ints while aAnswerId is a string, and selectedCorrect
        /// is a nullable bool with no default.
        /// </summary>
        public int? qCorrect { get; set; }
        public int? AnswerId { get; set; }
        public string aAnswerId { get; set; }
        public string nQuestionId { get; set; }
        public bool? selectedCorrect { get; set; }
    }
}
