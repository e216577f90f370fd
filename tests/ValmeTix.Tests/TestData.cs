/*
 * Shared fixtures for the test project: a module initializer that gives each test run its own
 * database, and builders for exam XML, file records, sessions and the stored questions JSON. The
 * assembly attribute turns off parallel test runs, because every test shares that one database and
 * process-wide variables such as BRADEREN_SERVER.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValmeTix.Tests
{
    /// <summary>
    /// Points the app-data folder at a temporary one and creates the database there, as the
    /// dashboard does at start; builds exam files and the questions JSON of a session.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// Runs once when the test assembly loads, before any test.
        /// </summary>
        [ModuleInitializer]
        internal static void CreateDatabase()
        {
            string folder = Path.Combine(Path.GetTempPath(), "valmetix-tests-" + Guid.NewGuid().ToString("N"));
            // Set before CreateDatabase so that the database is created in the new folder; the
            // GUID keeps separate runs apart.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            new MainModel().CreateDatabase();
        }

        /// <summary>
        /// Two topics; t1 holds questions 1 (single), 2 (multiple) and 3 (drag and drop), t2
        /// holds 4 (single) and 5 (multiple); every question has three answers.
        /// </summary>
        public static string ExamXml(long dbExamId, int type)
        {
            StringBuilder xml = new StringBuilder();
            // The exam's dbExamId and type come from the caller, so each test can choose its own
            // exam and make the file premium (1) or demo (2).
            xml.Append("<exam code=\"EX-" + dbExamId + "\" vendor=\"Vendor\" description=\"Sample exam\" version=\"2.1\" utime=\"0\" nExamId=\"E" + dbExamId + "\" dbExamId=\"" + dbExamId + "\" total=\"5\" type=\"" + type + "\" nExamLink=\"https://braderen.example/buy\">");
            xml.Append("<topic nTopicId=\"t1\" nTopicNum=\"1\" sDescription=\"Networking\" sTotalQuestions=\"3\">Networking overview</topic>");
            xml.Append("<topic nTopicId=\"t2\" nTopicNum=\"2\" sDescription=\"Storage\" sTotalQuestions=\"2\"></topic>");
            string[] topics = { "t1", "t1", "t1", "t2", "t2" };
            int[] types = { 1, 2, 3, 1, 2 };
            for (int q = 1; q <= 5; q++)
            {
                xml.Append("<question type=\"" + types[q - 1] + "\" status=\"1\" nQuestionId=\"q" + q + "\" nQuestionNum=\"" + q + "\" nTopicId=\"" + topics[q - 1] + "\">");
                xml.Append("<qcontent>Question " + q + "</qcontent><map></map><explanation>Because " + q + "</explanation>");
                for (int a = 1; a <= 3; a++)
                {
                    // Answer 1 is always correct, and type-2 questions also mark answer 2: q2 gets
                    // 1, 1, 0, while q1 gets 1, 0, 0.
                    xml.Append("<answer correct=\"" + (a == 1 || (types[q - 1] == 2 && a == 2) ? 1 : 0) + "\" nAnswerId=\"q" + q + "a" + a + "\">Answer " + a + "</answer>");
                }
                xml.Append("</question>");
            }
            xml.Append("</exam>");
            return xml.ToString();
        }

        public static ExamFileViewModel FileDetail(long dbExamId, int type)
        {
            // file_id 0, with only the exam id and type set, which is all the open and match
            // checks in these tests read.
            return new ExamFileViewModel { file_id = 0, file_exam_id = dbExamId, file_type = type };
        }

        public static SessionExamViewModel Session(long take)
        {
            // No sections, range or shuffle are set, so opening takes the first take questions in
            // file order.
            return new SessionExamViewModel { session_type = 1, session_take_questions = take };
        }

        /// <summary>
        /// The questions JSON as ResultWindow writes it at the end of a session and Pause writes
        /// it for a paused one.
        /// </summary>
        public static string QuestionsJson(List<XMLQuestionsListViewModel> questions)
        {
            // Each question keeps its ids, type, correctness, mark and answered flag, plus each
            // answer's a_usr pick. q_usr_note is the comment as UTF-8 Base64, or empty when there
            // is none. q_usr_map is null for types 1 and 2, so their map must be rebuilt from the
            // picks.
            return new JObject(
                new JProperty("question", new JArray(from p in questions
                                                     select new JObject(
                                                         new JProperty("q_id", p.question_id),
                                                         new JProperty("q_u_id", p.question_unique_id),
                                                         new JProperty("q_t", p.question_type),
                                                         new JProperty("q_usr_corr", p.question_user_answer_correct),
                                                         new JProperty("q_usr_mark", p.question_marked),
                                                         new JProperty("q_usr_note", string.IsNullOrEmpty(p.question_comment) ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(p.question_comment))),
                                                         new JProperty("q_usr_map", p.question_type == 3 || p.question_type == 4 || p.question_type == 5 ? p.question_map_user : null),
                                                         new JProperty("q_usr_answered", p.question_answered),
                                                         new JProperty("answers", new JArray(from x in p.XMLAnswer
                                                                                             select new JObject(
                                                                                                 new JProperty("a_id", x.answer_id),
                                                                                                 new JProperty("a_u_id", x.answer_unique_id),
                                                                                                 new JProperty("a_usr", x.answer_user_correct))))))))
                .ToString();
        }
    }
}
