/*
 * Tests _add_file_operation on the five-question exam that TestData builds, covering import into
 * the database, opening for a session, restoring from history and repairing section summaries.
 * Get_XML_Data_intial reads the XML into a tuple whose Item3 is an error text (null on success)
 * and whose Item4 is the section summary, and Add_File_To_DB stores that result. Get_XML_Data
 * takes a session and a file record and returns questions, sections and an error in Item4, while
 * Get_XML_Data_History rebuilds a session from its questions JSON. Each test uses its own
 * dbExamId, from 501 to 506, in the shared database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValmeTix.Tests
{
    public class ExamFileTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so these objects are never shared
        /// between tests.
        /// </summary>
        _add_file_operation op = new _add_file_operation();
        MainModel md = new MainModel();

        [Fact]
        public async Task Import_stores_the_file_with_its_counts_sections_and_date()
        {
            var read = await op.Get_XML_Data_intial(TestData.ExamXml(501, 1));
            Assert.Null(read.Item3);
            // The third and fourth arguments are two file names; the second one comes back as
            // file_folder_name.
            var added = op.Add_File_To_DB(read.Item1, read.Item2, "sample.braderen", "stored.braderen", read.Item4);
            Assert.True(added.Item1);

            ExamFileViewModel file = md.GetSingleFileDetail(added.Item2);
            Assert.Equal("stored.braderen", file.file_folder_name);
            // ExamXml builds five questions in two topics.
            Assert.Equal(5, file.file_quesions);
            Assert.Equal(2, file.file_sections);
            // A premium file of an exam with no activated file stays not activated.
            Assert.Equal(1, file.file_type);
            Assert.Equal(0, file.file_activated);
            JObject sections = JObject.Parse(file.file_section_json);
            // Questions 1 and 4 are single choice, giving 2; question 3 is the only drag-and-drop
            // question, giving 1. Sections keep topic order, and t1 holds three questions.
            Assert.Equal(2, (int)sections["total_single_q"]);
            Assert.Equal(1, (int)sections["total_dragdrop_q"]);
            Assert.Equal(new[] { "t1", "t2" }, sections["sections"].Select(s => (string)s["sec_u_id"]));
            Assert.Equal(3, (int)sections["sections"][0]["sec_total_q"]);
            // file_added_date holds a Unix timestamp as text; the five-minute window allows for
            // the run time.
            DateTime added_date = new DatalayerClass().UnixTimeStampToDateTime(Convert.ToInt64(file.file_added_date));
            Assert.True(Math.Abs((DateTime.Now - added_date).TotalMinutes) < 5);
        }

        [Fact]
        public async Task Import_of_a_broken_file_gives_its_error()
        {
            // An exam element with no closing tag cannot be parsed, so Item3 carries the error.
            var read = await op.Get_XML_Data_intial("<exam code=\"EX\">");
            Assert.NotNull(read.Item3);
        }

        [Fact]
        public async Task Open_takes_the_selected_sections_question_types_range_or_count()
        {
            // Type 2 is the demo file, which opens without activation.
            string xml = TestData.ExamXml(502, 2);
            ExamFileViewModel file = TestData.FileDetail(502, 2);
            SessionExamViewModel session = TestData.Session(5);

            session.session_selected_sections = new List<SessionSectionsListViewModel> { new SessionSectionsListViewModel { sec_unique_id = "t2" } };
            var by_section = await op.Get_XML_Data(xml, session, file);
            Assert.Null(by_section.Item4);
            Assert.Equal(new[] { "q4", "q5" }, by_section.Item1.Select(q => q.question_unique_id));
            Assert.Equal(new int?[] { 1, 2 }, by_section.Item1.Select(q => q.question_id));
            // Item2 still begins with t1, whose text is "Networking overview", so all sections
            // come back even when only t2 is selected.
            Assert.Equal("Networking overview", by_section.Item2[0].section_overview);
            // Answers of a demo file are numbered as those of a premium one.
            Assert.All(by_section.Item1, q => Assert.Equal(new int?[] { 1, 2, 3 }, q.XMLAnswer.Select(a => a.answer_id)));

            // A selected id of "2" matches no topic and is read as a question type: the
            // multiple-choice questions q2 and q5 come back.
            session.session_selected_sections = new List<SessionSectionsListViewModel> { new SessionSectionsListViewModel { sec_unique_id = "2" } };
            var by_type = await op.Get_XML_Data(xml, session, file);
            Assert.Equal(new[] { "q2", "q5" }, by_type.Item1.Select(q => q.question_unique_id));

            session.session_selected_sections = null;
            // The range "2|3" takes file questions 2 through 3 inclusive and renumbers them 1 and
            // 2.
            session.session_range = "2|3";
            var by_range = await op.Get_XML_Data(xml, session, file);
            Assert.Equal(new[] { "q2", "q3" }, by_range.Item1.Select(q => q.question_unique_id));
            Assert.Equal(new int?[] { 1, 2 }, by_range.Item1.Select(q => q.question_id));

            session.session_range = null;
            // With no sections and no range, a count of 2 takes the first two questions in file
            // order.
            session.session_take_questions = 2;
            var by_count = await op.Get_XML_Data(xml, session, file);
            Assert.Equal(new[] { "q1", "q2" }, by_count.Item1.Select(q => q.question_unique_id));
        }

        [Fact]
        public async Task Open_refuses_a_premium_file_that_is_not_activated_and_a_file_that_does_not_match()
        {
            // A premium (type 1) file for exam 503, with no activated file for that exam, returns
            // an error and no questions.
            var not_activated = await op.Get_XML_Data(TestData.ExamXml(503, 1), TestData.Session(5), TestData.FileDetail(503, 1));
            Assert.NotNull(not_activated.Item4);
            Assert.Empty(not_activated.Item1);

            // The XML names exam 503 but the record names 504.
            var other_exam = await op.Get_XML_Data(TestData.ExamXml(503, 2), TestData.Session(5), TestData.FileDetail(504, 2));
            Assert.Equal("Error:file_forgery", other_exam.Item4);
        }

        [Fact]
        public async Task History_gives_back_a_demo_session_in_its_order_with_picks_marks_and_notes()
        {
            string xml = TestData.ExamXml(505, 2);
            SessionExamViewModel session = TestData.Session(5);
            // Both questions and answers are shuffled, so the restore must follow the saved order
            // and not the file order.
            session.session_shuffle_questions = 1;
            session.session_shuffle_options = 1;
            List<XMLQuestionsListViewModel> questions = (await op.Get_XML_Data(xml, session, TestData.FileDetail(505, 2))).Item1;

            // Picks as DotNetMessage sets them: the first answer shown is picked.
            foreach (XMLQuestionsListViewModel q in questions.Where(q => q.question_type != 3))
            {
                // Only the first answer shown is picked, and correctness means every answer's pick
                // equals its correct flag.
                q.XMLAnswer.ForEach(a => a.answer_user_correct = a == q.XMLAnswer[0]);
                q.question_answered = true;
                q.question_user_answer_correct = q.XMLAnswer.All(a => (a.answer_correct == 1) == a.answer_user_correct);
            }
            questions[0].question_marked = true;
            questions[1].question_comment = "Read again";
            // Type 3 keeps its map as written, because QuestionsJson stores q_usr_map only for
            // types 3, 4 and 5.
            questions.Single(q => q.question_type == 3).question_map_user = "{\"answers\":[]}";
            session.session_json = TestData.QuestionsJson(questions);

            var history = await op.Get_XML_Data_History(xml, session);
            Assert.Null(history.Item4);
            List<XMLQuestionsListViewModel> restored = history.Item1;
            Assert.Equal(questions.Select(q => q.question_unique_id), restored.Select(q => q.question_unique_id));
            for (int i = 0; i < questions.Count; i++)
            {
                Assert.Equal(questions[i].question_id, restored[i].question_id);
                Assert.Equal(questions[i].question_answered, restored[i].question_answered);
                Assert.Equal(questions[i].question_user_answer_correct, restored[i].question_user_answer_correct);
                // answer_id carries the shown position, so sorting the restored answers by it
                // gives back the shuffled order the session displayed.
                Assert.Equal(questions[i].XMLAnswer.Select(a => a.answer_unique_id), restored[i].XMLAnswer.OrderBy(a => a.answer_id).Select(a => a.answer_unique_id));
                if (questions[i].question_type != 3)
                {
                    Assert.Equal(questions[i].XMLAnswer.Select(a => a.answer_user_correct), restored[i].XMLAnswer.OrderBy(a => a.answer_id).Select(a => a.answer_user_correct));
                    // For types 1 and 2, question_map_user is rebuilt from the saved picks, with
                    // one answer_by_user per answer in shown order.
                    Assert.Equal(questions[i].XMLAnswer.Select(a => a.answer_user_correct), JObject.Parse(restored[i].question_map_user)["answers"].Select(a => (bool?)a["answer_by_user"]));
                }
            }
            Assert.True(restored[0].question_marked);
            Assert.Equal("Read again", restored[1].question_comment);
            // A restored comment also sets question_noted.
            Assert.True(restored[1].question_noted);
            Assert.Equal("{\"answers\":[]}", restored.Single(q => q.question_type == 3).question_map_user);
        }

        [Fact]
        public async Task Section_summary_is_filled_for_files_without_type_totals()
        {
            // Three records: one with no summary, one whose summary lacks type totals, and one
            // that has them; Fix_Question_Types lists only the first two.
            ExamFile without = new ExamFile { file_section_json = null };
            ExamFile old_summary = new ExamFile { file_section_json = "{\"sections\":[]}" };
            ExamFile current = new ExamFile { file_section_json = "{\"total_single_q\":1}" };
            using (MyDBContext db = new MyDBContext())
            {
                db.ExamFile.AddRange(without, old_summary, current);
                db.SaveChanges();
            }

            List<long> to_fix = (await op.Fix_Question_Types()).Item2;
            Assert.Contains(without.file_id, to_fix);
            Assert.Contains(old_summary.file_id, to_fix);
            Assert.DoesNotContain(current.file_id, to_fix);

            // The synchronous reader supplies a current summary; once stored, the file drops off
            // the repair list.
            string summary = op.Get_XML_Data_intial_sync(TestData.ExamXml(506, 1)).Item4;
            Assert.True(op.Update_File_Sections_To_DB(without.file_id, summary));
            Assert.Equal(summary, md.GetSingleFileDetail(without.file_id).file_section_json);
            Assert.DoesNotContain(without.file_id, (await op.Fix_Question_Types()).Item2);
        }
    }
}
