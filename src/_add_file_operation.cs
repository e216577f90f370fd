/*
 * Turns exam XML into view models and records exam files in the database. Get_XML_Data_intial and
 * its synchronous twin read the exam header and each question's type to build a JSON summary of
 * question counts per type and per topic; their results match the parameters of Add_File_To_DB,
 * which inserts an ExamFile row and, for type 1 exams, may copy activation fields from an earlier
 * unexpired file. Get_XML_Data loads full questions and answers after checking the XML against the
 * stored file record, then picks, shuffles and renumbers them per session settings.
 * Get_XML_Data_History overlays a saved session's JSON onto the parsed questions.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading.Tasks;
using System.Xml;

namespace ValmeTix
{
    /// <summary>
    /// Holds no fields, so each call builds its own XmlDocument and database context, and methods
    /// can be called in any order on any instance. Most failures inside the parsing try blocks come
    /// back as a message string in the returned tuple, and the database methods turn exceptions
    /// into a false flag, so callers have to inspect those values rather than rely on exceptions.
    /// </summary>
    internal class _add_file_operation
    {
        /* OPEN EXAM XML */
        public async Task<Tuple<int, XMLExamDetailViewModel, string, string>> Get_XML_Data_intial(string input_xml)
        {
            // Returns a tuple of (number of topic sections, exam header, exception message or
            // null, JSON summary or null). The locals declared here are captured by the lambda
            // below. They are filled on a thread-pool thread and read only after the await, so the
            // tuple reflects everything the parse managed to set before any failure.
            List<XMLQuestionsListViewModel> xml_questions = new List<XMLQuestionsListViewModel>();
            XMLExamDetailViewModel xml_exam_detail = new XMLExamDetailViewModel();
            string error_message = null;
            string topic_json = null;
            int total_sections = 0;

            // Task.Run moves the CPU-bound parse off the calling thread. The await guarantees the
            // lambda has finished writing the captured locals before Tuple.Create reads them, so
            // no locking is needed around them.
            await Task.Run(() =>
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // LoadXml parses the whole string in memory. Malformed XML throws here and
                    // lands in the catch, leaving the header at its defaults, the section count at
                    // 0 and topic_json null.
                    xmlDoc.LoadXml(input_xml);  

                    // The XPath is absolute, so only a root element named exam matches. With any
                    // other root the header stays at its defaults and exam_type is 0. The absolute
                    // question and topic queries below also find nothing under such a root, so the
                    // result is a totals-only summary of zeros.
                    XmlNode exam_node = xmlDoc.DocumentElement.SelectSingleNode("/exam");
                    if (exam_node != null)
                    {
                       
                        // Only case_studies and case_studies_questions are null-checked before
                        // use. The other attributes read here are dereferenced directly, so a file
                        // missing any of them, including nExamLink, makes the parse throw a
                        // NullReferenceException. That ends in the catch with error_message set
                        // and topic_json still null.
                        XmlAttribute exam_code_node = exam_node.Attributes["code"];
                        XmlAttribute exam_vendor_node = exam_node.Attributes["vendor"];
                        XmlAttribute exam_description_node = exam_node.Attributes["description"];

                        XmlAttribute exam_version_node = exam_node.Attributes["version"];
                        XmlAttribute nExamId_node = exam_node.Attributes["nExamId"];
                        XmlAttribute dbExamId_node = exam_node.Attributes["dbExamId"];

                        XmlAttribute case_studies_node = exam_node.Attributes["case_studies"];
                        XmlAttribute case_studies_q_node = exam_node.Attributes["case_studies_questions"];
                        XmlAttribute total_q_node = exam_node.Attributes["total"];
                        XmlAttribute type_node = exam_node.Attributes["type"];
                        XmlAttribute nExamLink_node = exam_node.Attributes["nExamLink"];

                        xml_exam_detail.exam_code = exam_code_node.Value;
                        xml_exam_detail.exam_vendor = exam_vendor_node.Value;
                        xml_exam_detail.exam_desc = exam_description_node.Value;
                        xml_exam_detail.exam_version = exam_version_node.Value;
                        xml_exam_detail.nExamId = nExamId_node.Value;
                        xml_exam_detail.nExamLink = nExamLink_node.Value;
                        // Convert.ToInt64 and the Convert.ToInt32 calls below throw
                        // FormatException for non-numeric text and OverflowException for numbers
                        // outside the target range. Either one aborts the whole parse through the
                        // catch.
                        xml_exam_detail.dbExamId = Convert.ToInt64(dbExamId_node.Value);
                        if (case_studies_node != null)
                        {
                            xml_exam_detail.case_studies = Convert.ToInt32(case_studies_node.Value);
                        }
                        if (case_studies_q_node != null)
                        {
                            xml_exam_detail.case_studies_q = Convert.ToInt32(case_studies_q_node.Value);
                        }
                        xml_exam_detail.exam_total_questions = Convert.ToInt32(total_q_node.Value);
                        xml_exam_detail.exam_type = Convert.ToInt32(type_node.Value);
                    }


                    // Each question gets question_id 1, 2, 3 and so on in document order. Only the
                    // attributes needed for counting are read here. Question content and answers
                    // are not loaded, which keeps this pass lighter than the full load in
                    // Get_XML_Data.
                    XmlNodeList question_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/question");
                    int question_nums = 1;
                    foreach (XmlNode question_node in question_nodes)
                    {
                        XMLQuestionsListViewModel q_item = new XMLQuestionsListViewModel();
                        XmlAttribute question_type_node = question_node.Attributes["type"];
                        XmlAttribute question_status_node = question_node.Attributes["status"];
                        XmlAttribute question_unique_id_node = question_node.Attributes["nQuestionId"];
                        XmlAttribute question_topic_id_node = null;
                        // nTopicId is optional in this pass. A question without it keeps a null
                        // question_topic_unique_id. It is then counted in the exam-wide type
                        // totals, but it matches no topic and adds to no section's totals.
                        if (question_node.Attributes["nTopicId"] != null)
                        {
                            question_topic_id_node = question_node.Attributes["nTopicId"];
                            q_item.question_topic_unique_id = question_topic_id_node.Value;
                        }

                        // type is required and must be an integer. Codes 1 to 6 feed
                        // total_single_q through total_simulation_q in the order the keys are
                        // written below. Any other code is stored on the item but counted in none
                        // of the totals.
                        q_item.question_type = Convert.ToInt32(question_type_node.Value);
                        q_item.question_status = question_status_node.Value;
                        q_item.question_unique_id = question_unique_id_node.Value;
                        q_item.question_id = question_nums;
                       
                        xml_questions.Add(q_item);
                        question_nums++;
                    }

                    int total_single = 0;
                    int total_multiple = 0;
                    int total_dragd = 0;
                    int total_hotspot = 0;
                    int total_fillb = 0;
                    int total_sim = 0;

                    // The guard only saves six scans of an empty list; with no questions every
                    // count would still be 0. Example: question types 1, 1, 2, 6 give total_single
                    // 2, total_multiple 1 and total_sim 1. Drag and drop, hotspot and fill in the
                    // blanks stay at 0.
                    if (xml_questions.Count > 0)    //get question types daata
                    {
                        total_single = xml_questions.Count(p => p.question_type == 1);
                        total_multiple = xml_questions.Count(p => p.question_type == 2);
                        total_dragd = xml_questions.Count(p => p.question_type == 3);
                        total_hotspot = xml_questions.Count(p => p.question_type == 4);
                        total_fillb = xml_questions.Count(p => p.question_type == 5);
                        total_sim = xml_questions.Count(p => p.question_type == 6);
                    }

                    // Every topic element becomes one section. nTopicId, nTopicNum and
                    // sDescription are required on each topic. nTopicNum becomes section_id, which
                    // is kept on the model but is not written into the JSON summary.
                    XmlNodeList topic_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/topic");
                    if (topic_nodes.Count > 0)
                    {
                        List<XMLSectionViewModel> xml_sections = new List<XMLSectionViewModel>();

                        foreach (XmlNode topic_node in topic_nodes)
                        {   
                            XmlAttribute nTopicId_node = topic_node.Attributes["nTopicId"];
                            XmlAttribute nTopicNum_node = topic_node.Attributes["nTopicNum"];
                            XmlAttribute sDescription_node = topic_node.Attributes["sDescription"];

                            XMLSectionViewModel section_item = new XMLSectionViewModel();
                            // InnerText joins the text of the topic element and all its
                            // descendants. Any markup inside a topic is therefore flattened into
                            // section_overview.
                            string sect_content = topic_node.InnerText;

                            section_item.section_id = nTopicNum_node.Value;
                            section_item.section_text = sDescription_node.Value;
                            section_item.section_unique_id = nTopicId_node.Value;
                            
                            // For exam_type 1 the section total comes from the sTotalQuestions
                            // attribute, which must then exist and be numeric. For other types it
                            // is counted from the parsed questions. Under type 1 the figures can
                            // disagree: a topic declaring sTotalQuestions 40, while the XML holds
                            // 10 questions tagged with it, gets sec_total_q 40 but per-type counts
                            // summing to 10.
                            if (xml_exam_detail.exam_type == 1)
                            {
                                XmlAttribute sTotalQuestions_node = topic_node.Attributes["sTotalQuestions"];
                                section_item.section_total_q = Convert.ToInt32(sTotalQuestions_node.Value);
                            }
                            else
                            {
                                // Matching is an ordinal, case-sensitive comparison of nTopicId
                                // strings. Example: questions tagged T1, T1 and T2 give topic T1 a
                                // total of 2 and topic T2 a total of 1. Untagged questions count
                                // toward neither topic.
                                section_item.section_total_q = xml_questions.Count(p => p.question_topic_unique_id == nTopicId_node.Value);
                            }

                            if (sect_content != null)
                            {
                                section_item.section_overview = sect_content;
                            }

                            int sec_tot_sing = 0;
                            int sec_tot_mult = 0;
                            int sec_tol_dr = 0;
                            int sec_tot_ht = 0;
                            int sec_tot_fb = 0;
                            int sec_tot_sim = 0;

                            if (xml_questions.Count > 0)    //get question types daata
                            {
                                // These are the same type codes as the exam-wide totals,
                                // restricted to this topic. With questions (type 1, T1), (type 2,
                                // T1) and (type 1, T2), topic T1 gets single 1 and multiple 1, and
                                // T2 gets single 1 with every other count 0.
                                sec_tot_sing = xml_questions.Count(p => p.question_type == 1 && p.question_topic_unique_id == nTopicId_node.Value);
                                sec_tot_mult = xml_questions.Count(p => p.question_type == 2 && p.question_topic_unique_id == nTopicId_node.Value);
                                sec_tol_dr = xml_questions.Count(p => p.question_type == 3 && p.question_topic_unique_id == nTopicId_node.Value);
                                sec_tot_ht = xml_questions.Count(p => p.question_type == 4 && p.question_topic_unique_id == nTopicId_node.Value);
                                sec_tot_fb = xml_questions.Count(p => p.question_type == 5 && p.question_topic_unique_id == nTopicId_node.Value);
                                sec_tot_sim = xml_questions.Count(p => p.question_type == 6 && p.question_topic_unique_id == nTopicId_node.Value);
                            }

                            section_item.section_total_single_q = sec_tot_sing;
                            section_item.section_total_multiple_q = sec_tot_mult;
                            section_item.section_total_dragdrop_q = sec_tol_dr;
                            section_item.section_total_hotspot_q = sec_tot_ht;
                            section_item.section_total_fillblanks_q = sec_tot_fb;
                            section_item.section_total_simulation_q = sec_tot_sim;
                            xml_sections.Add(section_item);

                            // This block runs inside the topic loop after each Add, so the
                            // condition holds every time and the JSON string is rebuilt once per
                            // topic. Only the string built on the last pass survives the loop, and
                            // it lists every section. total_sections is taken from the node count
                            // rather than from the list.
                            if (xml_sections.Count > 0)
                            {
                                // The summary has six exam-wide counts at the top level plus a
                                // sections array. Each section entry carries sec_u_id, sec_name,
                                // sec_total_q and six per-type counts. The top-level fill-in key
                                // is total_fillblanks_q, while the per-section key is
                                // sec_total_fillblank_q. Any reader of the stored JSON must use
                                // these exact spellings, and total_single_q is the key used
                                // elsewhere to recognise a summary that has per-type totals.
                                JObject topic_json_object = new JObject(
                                        new JProperty("total_single_q", total_single),
                                        new JProperty("total_multiple_q", total_multiple),
                                        new JProperty("total_dragdrop_q", total_dragd),
                                        new JProperty("total_hotspot_q", total_hotspot),
                                        new JProperty("total_fillblanks_q", total_fillb),
                                        new JProperty("total_simulation_q", total_sim),
                                        new JProperty("sections",
                                            new JArray(
                                                from p in xml_sections
                                                select new JObject(
                                                    new JProperty("sec_u_id", p.section_unique_id),
                                                    new JProperty("sec_name", p.section_text),
                                                    new JProperty("sec_total_q", p.section_total_q),

                                                    new JProperty("sec_total_single_q", p.section_total_single_q),
                                                    new JProperty("sec_total_multiple_q", p.section_total_multiple_q),
                                                    new JProperty("sec_total_dragdrop_q", p.section_total_dragdrop_q),
                                                    new JProperty("sec_total_hotspot_q", p.section_total_hotspot_q),
                                                    new JProperty("sec_total_fillblank_q", p.section_total_fillblanks_q),
                                                    new JProperty("sec_total_simulation_q", p.section_total_simulation_q)

                                                    )))

                                    );

                                // JObject.ToString() writes indented JSON. This text is what
                                // Add_File_To_DB takes as file_topics and stores in
                                // file_section_json.
                                topic_json = topic_json_object.ToString();
                                total_sections = topic_nodes.Count;
                            }
                        }
                    }
                    else
                    {
                        // Without topic elements, the summary holds only the six exam-wide counts,
                        // with no sections key, and total_sections stays 0. Example: ten questions
                        // of type 1 and no others give total_single_q 10 and zeros for the other
                        // five keys.
                        JObject topic_json_object = new JObject(
                                        new JProperty("total_single_q", total_single),
                                        new JProperty("total_multiple_q", total_multiple),
                                        new JProperty("total_dragdrop_q", total_dragd),
                                        new JProperty("total_hotspot_q", total_hotspot),
                                        new JProperty("total_fillblanks_q", total_fillb),
                                        new JProperty("total_simulation_q", total_sim)
                                    
                                        );

                        topic_json = topic_json_object.ToString();
                    }

                }
                catch (Exception ex)
                {
                    // Only the exception message is kept. Values assigned before the failure stay
                    // in place, so a caller may get a partly filled header together with a
                    // non-null error_message and a null topic_json.
                    error_message = ex.Message;
                }
            });

            return Tuple.Create(total_sections, xml_exam_detail, error_message, topic_json);
        }


        /// <summary>
        /// Runs the same parse and builds the same tuple as Get_XML_Data_intial, but on the calling
        /// thread without Task.Run. The two bodies are copies. A change to the required attributes,
        /// the type codes or the JSON keys has to be made in both, or the summaries they store will
        /// differ.
        /// </summary>
        public Tuple<int, XMLExamDetailViewModel, string, string> Get_XML_Data_intial_sync(string input_xml)
        {
            List<XMLQuestionsListViewModel> xml_questions = new List<XMLQuestionsListViewModel>();
            XMLExamDetailViewModel xml_exam_detail = new XMLExamDetailViewModel();
            string error_message = null;
            string topic_json = null;
            int total_sections = 0;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(input_xml);

                XmlNode exam_node = xmlDoc.DocumentElement.SelectSingleNode("/exam");
                if (exam_node != null)
                {

                    XmlAttribute exam_code_node = exam_node.Attributes["code"];
                    XmlAttribute exam_vendor_node = exam_node.Attributes["vendor"];
                    XmlAttribute exam_description_node = exam_node.Attributes["description"];

                    XmlAttribute exam_version_node = exam_node.Attributes["version"];
                    XmlAttribute nExamId_node = exam_node.Attributes["nExamId"];
                    XmlAttribute dbExamId_node = exam_node.Attributes["dbExamId"];

                    XmlAttribute case_studies_node = exam_node.Attributes["case_studies"];
                    XmlAttribute case_studies_q_node = exam_node.Attributes["case_studies_questions"];
                    XmlAttribute total_q_node = exam_node.Attributes["total"];
                    XmlAttribute type_node = exam_node.Attributes["type"];
                    XmlAttribute nExamLink_node = exam_node.Attributes["nExamLink"];

                    xml_exam_detail.exam_code = exam_code_node.Value;
                    xml_exam_detail.exam_vendor = exam_vendor_node.Value;
                    xml_exam_detail.exam_desc = exam_description_node.Value;
                    xml_exam_detail.exam_version = exam_version_node.Value;

                    xml_exam_detail.nExamId = nExamId_node.Value;
                    xml_exam_detail.nExamLink = nExamLink_node.Value;
                    xml_exam_detail.dbExamId = Convert.ToInt64(dbExamId_node.Value);
                    if (case_studies_node != null)
                    {
                        xml_exam_detail.case_studies = Convert.ToInt32(case_studies_node.Value);
                    }
                    if (case_studies_q_node != null)
                    {
                        xml_exam_detail.case_studies_q = Convert.ToInt32(case_studies_q_node.Value);
                    }
                    xml_exam_detail.exam_total_questions = Convert.ToInt32(total_q_node.Value);
                    xml_exam_detail.exam_type = Convert.ToInt32(type_node.Value);
                }


                XmlNodeList question_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/question");
                int question_nums = 1;
                foreach (XmlNode question_node in question_nodes)
                {
                    XMLQuestionsListViewModel q_item = new XMLQuestionsListViewModel();
                    XmlAttribute question_type_node = question_node.Attributes["type"];
                    XmlAttribute question_status_node = question_node.Attributes["status"];
                    XmlAttribute question_unique_id_node = question_node.Attributes["nQuestionId"];
                    XmlAttribute question_topic_id_node = null;
                    // A topic link is optional here too. Its absence only removes the question
                    // from the per-topic counts; the question still counts toward the exam-wide
                    // totals.
                    if (question_node.Attributes["nTopicId"] != null)
                    {
                        question_topic_id_node = question_node.Attributes["nTopicId"];
                        q_item.question_topic_unique_id = question_topic_id_node.Value;
                    }

                    q_item.question_type = Convert.ToInt32(question_type_node.Value);
                    q_item.question_status = question_status_node.Value;
                    q_item.question_unique_id = question_unique_id_node.Value;
                    q_item.question_id = question_nums;
                    
                    xml_questions.Add(q_item);
                    question_nums++;
                }

                int total_single = 0;
                int total_multiple = 0;
                int total_dragd = 0;
                int total_hotspot = 0;
                int total_fillb = 0;
                int total_sim = 0;

                if (xml_questions.Count > 0)    //get question types daata
                {
                    total_single = xml_questions.Count(p => p.question_type == 1);
                    total_multiple = xml_questions.Count(p => p.question_type == 2);
                    total_dragd = xml_questions.Count(p => p.question_type == 3);
                    total_hotspot = xml_questions.Count(p => p.question_type == 4);
                    total_fillb = xml_questions.Count(p => p.question_type == 5);
                    total_sim = xml_questions.Count(p => p.question_type == 6);
                }

                XmlNodeList topic_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/topic");
                // When topics exist but no question carries nTopicId, each section still appears
                // in the JSON with zero per-type counts. For exams other than type 1 its
                // sec_total_q is also 0, because that total is counted rather than read from the
                // file.
                if (topic_nodes.Count > 0)
                {
                    List<XMLSectionViewModel> xml_sections = new List<XMLSectionViewModel>();

                    foreach (XmlNode topic_node in topic_nodes)
                    {
                        XmlAttribute nTopicId_node = topic_node.Attributes["nTopicId"];
                        XmlAttribute nTopicNum_node = topic_node.Attributes["nTopicNum"];
                        XmlAttribute sDescription_node = topic_node.Attributes["sDescription"];

                        XMLSectionViewModel section_item = new XMLSectionViewModel();
                        string sect_content = topic_node.InnerText;

                        section_item.section_id = nTopicNum_node.Value;
                        section_item.section_text = sDescription_node.Value;
                        section_item.section_unique_id = nTopicId_node.Value;
                        
                        if (xml_exam_detail.exam_type == 1)
                        {
                            XmlAttribute sTotalQuestions_node = topic_node.Attributes["sTotalQuestions"];
                            section_item.section_total_q = Convert.ToInt32(sTotalQuestions_node.Value);
                        }
                        else
                        {
                            section_item.section_total_q = xml_questions.Count(p => p.question_topic_unique_id == nTopicId_node.Value);
                        }

                        if (sect_content != null)
                        {
                            section_item.section_overview = sect_content;
                        }

                        int sec_tot_sing = 0;
                        int sec_tot_mult = 0;
                        int sec_tol_dr = 0;
                        int sec_tot_ht = 0;
                        int sec_tot_fb = 0;
                        int sec_tot_sim = 0;

                        if (xml_questions.Count > 0)    //get question types daata
                        {
                            sec_tot_sing = xml_questions.Count(p => p.question_type == 1 && p.question_topic_unique_id == nTopicId_node.Value);
                            sec_tot_mult = xml_questions.Count(p => p.question_type == 2 && p.question_topic_unique_id == nTopicId_node.Value);
                            sec_tol_dr = xml_questions.Count(p => p.question_type == 3 && p.question_topic_unique_id == nTopicId_node.Value);
                            sec_tot_ht = xml_questions.Count(p => p.question_type == 4 && p.question_topic_unique_id == nTopicId_node.Value);
                            sec_tot_fb = xml_questions.Count(p => p.question_type == 5 && p.question_topic_unique_id == nTopicId_node.Value);
                            sec_tot_sim = xml_questions.Count(p => p.question_type == 6 && p.question_topic_unique_id == nTopicId_node.Value);
                        }

                        section_item.section_total_single_q = sec_tot_sing;
                        section_item.section_total_multiple_q = sec_tot_mult;
                        section_item.section_total_dragdrop_q = sec_tol_dr;
                        section_item.section_total_hotspot_q = sec_tot_ht;
                        section_item.section_total_fillblanks_q = sec_tot_fb;
                        section_item.section_total_simulation_q = sec_tot_sim;
                        xml_sections.Add(section_item);

                        // The JSON is rebuilt after each topic. If an exception occurs on a later
                        // topic, topic_json still lists only the sections read before it.
                        // total_sections, however, already holds the full node count from the
                        // first pass, and error_message is set.
                        if (xml_sections.Count > 0)
                        {
                            JObject topic_json_object = new JObject(
                                    new JProperty("total_single_q", total_single),
                                    new JProperty("total_multiple_q", total_multiple),
                                    new JProperty("total_dragdrop_q", total_dragd),
                                    new JProperty("total_hotspot_q", total_hotspot),
                                    new JProperty("total_fillblanks_q", total_fillb),
                                    new JProperty("total_simulation_q", total_sim),
                                    new JProperty("sections",
                                        new JArray(
                                            from p in xml_sections
                                            select new JObject(
                                                new JProperty("sec_u_id", p.section_unique_id),
                                                new JProperty("sec_name", p.section_text),
                                                new JProperty("sec_total_q", p.section_total_q),

                                                new JProperty("sec_total_single_q", p.section_total_single_q),
                                                new JProperty("sec_total_multiple_q", p.section_total_multiple_q),
                                                new JProperty("sec_total_dragdrop_q", p.section_total_dragdrop_q),
                                                new JProperty("sec_total_hotspot_q", p.section_total_hotspot_q),
                                                new JProperty("sec_total_fillblank_q", p.section_total_fillblanks_q),
                                                new JProperty("sec_total_simulation_q", p.section_total_simulation_q)

                                                )))

                                );

                            topic_json = topic_json_object.ToString();
                            total_sections = topic_nodes.Count;
                        }
                    }
                }
                else
                {
                    JObject topic_json_object = new JObject(
                                    new JProperty("total_single_q", total_single),
                                    new JProperty("total_multiple_q", total_multiple),
                                    new JProperty("total_dragdrop_q", total_dragd),
                                    new JProperty("total_hotspot_q", total_hotspot),
                                    new JProperty("total_fillblanks_q", total_fillb),
                                    new JProperty("total_simulation_q", total_sim)

                                    );

                    topic_json = topic_json_object.ToString();
                }
            }
            catch (Exception ex)
            {
                error_message = ex.Message;
            }

            return Tuple.Create(total_sections, xml_exam_detail, error_message, topic_json);
        }


        /// <summary>
        /// Loads the full exam for a practice session. The parse, the check against the stored file
        /// record and the answer shuffling run inside Task.Run. The question selection after the
        /// await runs outside the try, so its exceptions reach the caller through the returned
        /// task. exam_file_detail is the stored record the XML must match. session_detail supplies
        /// the session type, shuffle flags, question count, range and selected sections.
        /// </summary>
        public async Task<Tuple<List<XMLQuestionsListViewModel>, List<XMLSectionViewModel>, XMLExamDetailViewModel, string>> Get_XML_Data(string input_xml, SessionExamViewModel session_detail, ExamFileViewModel exam_file_detail)
        {
            // DatalayerClass provides DecryptString and EncryptString for the stored activation
            // key. One instance serves the whole call.
            DatalayerClass dl = new DatalayerClass();
            List<XMLQuestionsListViewModel> xml_questions = new List<XMLQuestionsListViewModel>();
            List<XMLSectionViewModel> xml_topics = new List<XMLSectionViewModel>();
            XMLExamDetailViewModel xml_exam_detail = new XMLExamDetailViewModel();

            // open_status becomes 1 only when the type/id match or the key check fails. An
            // exception inside the parse leaves it at 0. In that case the selection below still
            // runs on whatever lists were filled, and the caught message is returned with them.
            int open_status = 0;    //0-opened, 1-file forgery
            string error_message = null;

            await Task.Run(() =>
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // The whole document, including every question's HTML, is parsed into memory
                    // before any check is made. A malformed string ends in the catch with
                    // open_status 0 and empty lists.
                    xmlDoc.LoadXml(input_xml);

                    XmlNode exam_node = xmlDoc.DocumentElement.SelectSingleNode("/exam");

                    if (exam_node != null)
                    {
                        XmlAttribute exam_code_node = exam_node.Attributes["code"];
                        XmlAttribute exam_vendor_node = exam_node.Attributes["vendor"];
                        XmlAttribute exam_description_node = exam_node.Attributes["description"];
                        XmlAttribute exam_version_node = exam_node.Attributes["version"];

                        XmlAttribute nExamId_node = exam_node.Attributes["nExamId"];
                        XmlAttribute dbExamId_node = exam_node.Attributes["dbExamId"];
                        XmlAttribute case_studies_node = exam_node.Attributes["case_studies"];
                        XmlAttribute case_studies_q_node = exam_node.Attributes["case_studies_questions"];
                        XmlAttribute total_q_node = exam_node.Attributes["total"];
                        // This pass does not read nExamLink, so a file that lacks it still opens
                        // here, even though the initial parse requires it.
                        XmlAttribute type_node = exam_node.Attributes["type"];

                        xml_exam_detail.exam_code = exam_code_node.Value;
                        xml_exam_detail.exam_vendor = exam_vendor_node.Value;
                        xml_exam_detail.exam_desc = exam_description_node.Value;
                        xml_exam_detail.exam_version = exam_version_node.Value;
                        xml_exam_detail.nExamId = nExamId_node.Value;
                        xml_exam_detail.dbExamId = Convert.ToInt64(dbExamId_node.Value);
                        if (case_studies_node != null)
                        {
                            xml_exam_detail.case_studies = Convert.ToInt32(case_studies_node.Value);
                        }
                        if (case_studies_q_node != null)
                        {
                            xml_exam_detail.case_studies_q = Convert.ToInt32(case_studies_q_node.Value);
                        }
                        xml_exam_detail.exam_total_questions = Convert.ToInt32(total_q_node.Value);
                        xml_exam_detail.exam_type = Convert.ToInt32(type_node.Value);
                    }
                    // The XML's type and dbExamId must equal the stored record's file_type and
                    // file_exam_id. Otherwise open_status becomes 1 and no topics or questions are
                    // parsed. If the root is not exam, the header keeps type 0 and id 0, which
                    // match only a record holding those same values.
                    if (xml_exam_detail.exam_type == exam_file_detail.file_type && xml_exam_detail.dbExamId == exam_file_detail.file_exam_id)
                    {
                        if (xml_exam_detail.exam_type == 1) //ceritified practice
                        {
                            string activationkey_r = null;
                            string decryptedstring = null;
                            string q_file_id = null;
                            string q_purchasekey = null;
                            string q_activationkey = null;
                            string q_examid = null;

                            activationkey_r = exam_file_detail.file_activation_key_r;
                            // The literal "error" is the value this code treats as a failed
                            // decryption. On success the plain text is split on '|', and its first
                            // four fields are read in order as file id, purchase key, activation
                            // key and exam id. Fewer than four fields throws
                            // IndexOutOfRangeException into the catch, and any extra fields are
                            // ignored.
                            decryptedstring = dl.DecryptString(activationkey_r);
                            if (decryptedstring != "error")
                            {
                                string[] words = decryptedstring.Split('|');
                                q_file_id = words[0];
                                q_purchasekey = words[1];
                                q_activationkey = words[2];
                                q_examid = words[3];
                            }
                            else //if no values got from string 
                            {
                                string[] words = decryptedstring.Split('|');
                                q_file_id = words[0];
                                q_purchasekey = words[1];  
                                q_activationkey = words[2];
                                q_examid = words[3];
                                //add new key r string
                                string plainText_k = null;
                                plainText_k += q_file_id + "|";
                                plainText_k += q_purchasekey + "|";
                                plainText_k += q_activationkey + "|";
                                plainText_k += q_examid;

                                string encKey = dl.EncryptString(plainText_k);
                                using (MyDBContext db = new MyDBContext())
                                {
                                    var db_exam_file = db.ExamFile.Where(p => p.file_id == exam_file_detail.file_id).SingleOrDefault();
                                    db_exam_file.file_activation_key_r = encKey;
                                    db.SaveChanges();
                                }
                            }

                            // All three conditions must hold. The decrypted exam id must equal the
                            // XML's dbExamId, and the decrypted activation and purchase keys must
                            // equal those on the stored record, compared as exact strings. A
                            // non-numeric exam id throws FormatException into the catch.
                            if (Convert.ToInt64(q_examid) == xml_exam_detail.dbExamId && exam_file_detail.file_activation_key == q_activationkey && exam_file_detail.file_purchase_key == q_purchasekey)
                            {
                                open_status = 0;
                                //sections
                                XmlNodeList topic_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/topic");
                                // Topics here are read for display only. No counts are computed,
                                // and unlike the initial pass there is no sTotalQuestions lookup.
                                if (topic_nodes.Count > 0)
                                {
                                    foreach (XmlNode topic_node in topic_nodes)
                                    {
                                        XMLSectionViewModel section_item = new XMLSectionViewModel();
                                        string sect_content = topic_node.InnerText;
                                        XmlAttribute nTopicId_node = topic_node.Attributes["nTopicId"];
                                        XmlAttribute nTopicNum_node = topic_node.Attributes["nTopicNum"];
                                        XmlAttribute sDescription_node = topic_node.Attributes["sDescription"];

                                        section_item.section_id = nTopicNum_node.Value;
                                        section_item.section_text = sDescription_node.Value;
                                        section_item.section_unique_id = nTopicId_node.Value;
                                        if (sect_content != null)
                                        {
                                            section_item.section_overview = sect_content;
                                        }
                                        xml_topics.Add(section_item);
                                    }
                                }
                                //questions
                                XmlNodeList question_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/question");
                                int question_nums = 1;
                                foreach (XmlNode question_node in question_nodes)
                                {
                                    XMLQuestionsListViewModel q_item = new XMLQuestionsListViewModel();
                                    XmlAttribute question_type_node = question_node.Attributes["type"];
                                    XmlAttribute question_status_node = question_node.Attributes["status"];
                                    XmlAttribute question_unique_id_node = question_node.Attributes["nQuestionId"];
                                    XmlAttribute question_topic_id_node = question_node.Attributes["nTopicId"];

                                    // In this full load, nTopicId, qcontent, map and explanation
                                    // are all required. A question missing any of them throws when
                                    // its Value or InnerText is read. The catch then stops the
                                    // parse, and the questions added before it stay in the list
                                    // for the selection below.
                                    XmlNode question_html = question_node.SelectSingleNode("qcontent");
                                    XmlNode question_map_node = question_node.SelectSingleNode("map");
                                    XmlNode question_explaination = question_node.SelectSingleNode("explanation");

                                    XmlNodeList answer_nodes = question_node.SelectNodes("answer");

                                    q_item.question_type = Convert.ToInt32(question_type_node.Value);
                                    q_item.question_status = question_status_node.Value;
                                    q_item.question_unique_id = question_unique_id_node.Value;
                                    q_item.question_id = question_nums;
                                    q_item.question_topic_unique_id = question_topic_id_node.Value;
                                    //get question html
                                    q_item.question_answered = false;
                                    q_item.question_html = question_html.InnerText;
                                    q_item.question_html_temp = question_html.InnerText;
                                    q_item.question_map = question_map_node.InnerText;
                                    q_item.question_explaination = question_explaination.InnerText;
                                    if (session_detail.session_type == 3)   //quiz
                                    {
                                        q_item.question_user_answer_correct = true;
                                    }
                                    else
                                    {
                                        q_item.question_user_answer_correct = false;
                                    }

                                    List<XMLAnswerViewModel> xml_answers = new List<XMLAnswerViewModel>();
                                    //get answers
                                    foreach (XmlNode answer_node in answer_nodes)
                                    {
                                        string answer_html = answer_node.InnerText;
                                        XmlAttribute answer_mark_node = answer_node.Attributes["correct"];
                                        XmlAttribute answer_unique_id_node = answer_node.Attributes["nAnswerId"];

                                        XMLAnswerViewModel xml_answer = new XMLAnswerViewModel();
                                        // Each answer needs a numeric correct attribute and an
                                        // nAnswerId. answer_unique_id keeps the answer's identity,
                                        // while answer_id, set further down, records its display
                                        // position.
                                        xml_answer.answer_correct = Convert.ToInt32(answer_mark_node.Value);
                                        xml_answer.answer_unique_id = answer_unique_id_node.Value;
                                        xml_answer.answer_html = answer_html;
                                        xml_answers.Add(xml_answer);
                                    }
                                    // A question with no answer elements never has XMLAnswer
                                    // assigned here. It keeps whatever the model initialises it
                                    // to, and no answer numbering happens for it.
                                    if (xml_answers.Count > 0)
                                    {
                                        if (session_detail.session_shuffle_options == 1)    //suffule options
                                        {
                                            if (q_item.question_type == 1 || q_item.question_type == 2)
                                            {
                                                // Shuffling happens only when the session asks for
                                                // it, the question is type 1 or 2, and the first
                                                // answer's text does not contain "Option A" (an
                                                // ordinal, case-sensitive match). The Count guard
                                                // above makes FirstOrDefault return an answer here.
                                                // Example: with shuffling on, a type 1 question
                                                // whose first answer reads "Option A: ..." keeps
                                                // document order, while one whose first answer is
                                                // plain text is passed to Shuffle.
                                                if (xml_answers.Select(p => p.answer_html).FirstOrDefault().Contains("Option A") == false)  //not optioned
                                                {
                                                    xml_answers.Shuffle();
                                                    q_item.XMLAnswer = xml_answers;
                                                    //rearrange
                                                    int x = 1;
                                                    // Whatever the final order, answer_id is renumbered
                                                    // from 1. If answers A, B, C end up as C, A, B, they
                                                    // carry answer_id 1, 2 and 3 in that order.
                                                    // Get_XML_Data_History later orders answers by the
                                                    // answer_id restored from a saved session.
                                                    foreach (XMLAnswerViewModel q in q_item.XMLAnswer)
                                                    {
                                                        q.answer_id = x;
                                                        x++;
                                                    }
                                                }
                                                else
                                                {
                                                    q_item.XMLAnswer = xml_answers;
                                                    //rearrange
                                                    int x = 1;
                                                    foreach (XMLAnswerViewModel q in q_item.XMLAnswer)
                                                    {
                                                        q.answer_id = x;
                                                        x++;
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                q_item.XMLAnswer = xml_answers;
                                                //rearrange
                                                int x = 1;
                                                foreach (XMLAnswerViewModel q in q_item.XMLAnswer)
                                                {
                                                    q.answer_id = x;
                                                    x++;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            q_item.XMLAnswer = xml_answers;
                                            //rearrange
                                            int x = 1;
                                            foreach (XMLAnswerViewModel q in q_item.XMLAnswer)
                                            {
                                                q.answer_id = x;
                                                x++;
                                            }
                                        }
                                    }

                                    xml_questions.Add(q_item);
                                    question_nums++;
                                }
                                // The header's question total is replaced by the number of
                                // question elements actually parsed, ignoring the total attribute
                                // read above. The session selection below may still return fewer
                                // questions than this.
                                xml_exam_detail.exam_total_questions = xml_questions.Count();
                            }
                            else
                            {
                                // A failed key check marks the file as forged. No topics or
                                // questions are read, so both lists come back empty.
                                open_status = 1;
                            }
                        }
                        else //other ctypes
                        {
                            // Types other than 1 skip the decryption and key comparison entirely.
                            // The type/id match above is their only check.
                            open_status = 0;
                            //sections
                            XmlNodeList topic_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/topic");
                            if (topic_nodes.Count > 0)
                            {
                                foreach (XmlNode topic_node in topic_nodes)
                                {
                                    XMLSectionViewModel section_item = new XMLSectionViewModel();
                                    string sect_content = topic_node.InnerText;
                                    XmlAttribute nTopicId_node = topic_node.Attributes["nTopicId"];
                                    XmlAttribute nTopicNum_node = topic_node.Attributes["nTopicNum"];
                                    XmlAttribute sDescription_node = topic_node.Attributes["sDescription"];

                                    section_item.section_id = nTopicNum_node.Value;
                                    section_item.section_text = sDescription_node.Value;
                                    section_item.section_unique_id = nTopicId_node.Value;
                                    if (sect_content != null)
                                    {
                                        section_item.section_overview = sect_content;
                                    }
                                    xml_topics.Add(section_item);
                                }
                            }

                            //questions
                            XmlNodeList question_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/question");
                            int question_nums = 1;
                            // This loop mirrors the type 1 branch with two differences.
                            // question_answered is not set here, and answer renumbering is done
                            // once after the shuffle decision instead of inside each branch. A
                            // change to how questions or answers are read must be made in both
                            // loops.
                            foreach (XmlNode question_node in question_nodes)
                            {
                                XMLQuestionsListViewModel q_item = new XMLQuestionsListViewModel();
                                XmlAttribute question_type_node = question_node.Attributes["type"];
                                XmlAttribute question_status_node = question_node.Attributes["status"];
                                XmlAttribute question_unique_id_node = question_node.Attributes["nQuestionId"];
                                XmlAttribute question_topic_id_node = question_node.Attributes["nTopicId"];

                                XmlNode question_html = question_node.SelectSingleNode("qcontent");
                                XmlNode question_map_node = question_node.SelectSingleNode("map");
                                XmlNode question_explaination = question_node.SelectSingleNode("explanation");

                                XmlNodeList answer_nodes = question_node.SelectNodes("answer");

                                q_item.question_type = Convert.ToInt32(question_type_node.Value);
                                q_item.question_status = question_status_node.Value;
                                q_item.question_unique_id = question_unique_id_node.Value;
                                q_item.question_id = question_nums;
                                q_item.question_topic_unique_id = question_topic_id_node.Value;
                                //get question html
                                q_item.question_html = question_html.InnerText;
                                q_item.question_html_temp = question_html.InnerText;
                                q_item.question_map = question_map_node.InnerText;
                                q_item.question_explaination = question_explaination.InnerText;
                                if (session_detail.session_type == 3)   //quiz
                                {
                                    q_item.question_user_answer_correct = true;
                                }
                                else
                                {
                                    q_item.question_user_answer_correct = false;
                                }

                                List<XMLAnswerViewModel> xml_answers = new List<XMLAnswerViewModel>();
                                //get answers
                                foreach (XmlNode answer_node in answer_nodes)
                                {
                                    string answer_html = answer_node.InnerText;
                                    XmlAttribute answer_mark_node = answer_node.Attributes["correct"];
                                    XmlAttribute answer_unique_id_node = answer_node.Attributes["nAnswerId"];

                                    XMLAnswerViewModel xml_answer = new XMLAnswerViewModel();
                                    xml_answer.answer_correct = Convert.ToInt32(answer_mark_node.Value);
                                    xml_answer.answer_unique_id = answer_unique_id_node.Value;
                                    xml_answer.answer_html = answer_html;
                                    xml_answers.Add(xml_answer);
                                }
                                if (xml_answers.Count > 0)
                                {
                                    if (session_detail.session_shuffle_options == 1)    //suffule options
                                    {
                                        if (q_item.question_type == 1 || q_item.question_type == 2)
                                        {
                                            if (!xml_answers.Select(p => p.answer_html).FirstOrDefault().Contains("Option A"))
                                            {
                                                xml_answers.Shuffle();
                                                q_item.XMLAnswer = xml_answers;
                                            }
                                            else
                                            {
                                                q_item.XMLAnswer = xml_answers;
                                            }
                                        }
                                        else
                                        {
                                            q_item.XMLAnswer = xml_answers;
                                        }
                                    }
                                    else
                                    {
                                        q_item.XMLAnswer = xml_answers;
                                    }
                                    //rearrange
                                    int x = 1;
                                    foreach (XMLAnswerViewModel q in q_item.XMLAnswer)
                                    {
                                        q.answer_id = x;
                                        x++;
                                    }

                                }
                                xml_questions.Add(q_item);
                                question_nums++;
                            }
                            xml_exam_detail.exam_total_questions = xml_questions.Count();
                        }
                    }
                    else
                    {
                        // A type or exam id mismatch means the XML does not belong to the stored
                        // record. The file is flagged without parsing any content.
                        open_status = 1;
                    }
                }
                catch (Exception ex)
                {
                    error_message = ex.Message;
                }

            });

            // Selection has three modes. It selects by count when neither sections nor a range is
            // set, by an inclusive position range when session_range is set, and by selected
            // sections otherwise. In every mode the returned questions carry question_id values
            // running from 1 in display order.
            if (open_status == 0)
            {
                if (session_detail.session_selected_sections == null)
                {
                    int total_xml_q = xml_questions.Count();
                    // Take returns every parsed question when session_take_questions is larger
                    // than their number, and none when it is 0 or less.
                    int total_session_q = (int)session_detail.session_take_questions;
                    if (session_detail.session_range == null)
                    {
                        if (total_xml_q != total_session_q)
                        {
                            // For a shuffled subset, the whole list is shuffled first and then the
                            // first total_session_q are taken. Which questions are included
                            // therefore depends on the order Shuffle leaves. Example: 50 parsed
                            // and 20 requested with shuffling on gives 20 questions renumbered 1
                            // to 20.
                            if (session_detail.session_shuffle_questions == 1)
                            {
                                xml_questions.Shuffle();
                                List<XMLQuestionsListViewModel> xml_questions_taken = xml_questions.Take(total_session_q).ToList();
                                List<XMLQuestionsListViewModel> xml_questions_taken2 = new List<XMLQuestionsListViewModel>();
                                int q_id = 1;
                                foreach (XMLQuestionsListViewModel q in xml_questions_taken)
                                {
                                    q.question_id = q_id;
                                    xml_questions_taken2.Add(q);
                                    q_id++;
                                }

                                return Tuple.Create(xml_questions_taken2, xml_topics, xml_exam_detail, error_message);
                            }
                            else
                            {
                                // Without shuffling, ordering by question_id restores document
                                // order before the first total_session_q are taken. Their ids are
                                // already 1 to n, so no renumbering is needed. Example: 50 parsed
                                // and 20 requested returns the document's questions 1 to 20.
                                return Tuple.Create(xml_questions.OrderBy(p => p.question_id).Take(total_session_q).ToList(), xml_topics, xml_exam_detail, error_message);
                            }
                        }
                        else
                        {
                            // When the requested count equals the parsed count, every question is
                            // kept. Shuffling then only changes the order, and the ids are
                            // renumbered to the new positions.
                            if (session_detail.session_shuffle_questions == 1)
                            {
                                xml_questions.Shuffle();
                                List<XMLQuestionsListViewModel> numbered_questions = new List<XMLQuestionsListViewModel>();
                                int q_id = 1;
                                foreach (XMLQuestionsListViewModel question in xml_questions)
                                {
                                    question.question_id = q_id;
                                    numbered_questions.Add(question);
                                    q_id++;
                                }
                                return Tuple.Create(numbered_questions, xml_topics, xml_exam_detail, error_message);
                            }
                            else
                            {
                                return Tuple.Create(xml_questions, xml_topics, xml_exam_detail, error_message);
                            }
                        }
                    }
                    else    //range
                    {
                        // session_range holds "from|to" as 1-based positions in document order,
                        // both inclusive. Example: "11|20" keeps the questions parsed as 11 to 20
                        // and renumbers them 1 to 10. A value without '|', or with non-numeric
                        // parts, throws here outside the try block, so the exception reaches the
                        // awaiting caller. The range result is never shuffled, and the take count
                        // is not applied.
                        string[] nums = session_detail.session_range.Split('|');
                        int range_from_ = Convert.ToInt32(nums[0]);
                        int range_to_ = Convert.ToInt32(nums[1]);

                        List<XMLQuestionsListViewModel> range_questions = new List<XMLQuestionsListViewModel>();
                        int q_id_ = 1;
                        foreach (XMLQuestionsListViewModel question in xml_questions)
                        {
                            if (question.question_id >= range_from_ && question.question_id <= range_to_)
                            {
                                question.question_id = q_id_;
                                range_questions.Add(question);
                                q_id_++;
                            }
                        }

                        return Tuple.Create(range_questions, xml_topics, xml_exam_detail, error_message);
                    }
                }
                else
                {
                    List<XMLQuestionsListViewModel> section_questions = new List<XMLQuestionsListViewModel>();
                    int q_id = 1;
                    foreach (SessionSectionsListViewModel sec in session_detail.session_selected_sections)
                    {
                        // Selected section ids "1" to "6" are read as question-type codes, the
                        // same codes counted in the initial parse. Any other id is matched against
                        // each question's nTopicId. Questions are appended per selected entry, in
                        // selection order, and numbered continuously. Example: selections T2 then
                        // "1", where T2 holds 3 questions and 5 type 1 questions lie outside T2,
                        // give T2's questions ids 1 to 3 and those single-choice questions ids 4
                        // to 8.
                        if (sec.sec_unique_id != "1" && sec.sec_unique_id != "2" && sec.sec_unique_id != "3" && sec.sec_unique_id != "4" && sec.sec_unique_id != "5" && sec.sec_unique_id != "6")
                        {

                            foreach (XMLQuestionsListViewModel question in xml_questions.Where(p => p.question_topic_unique_id == sec.sec_unique_id).ToList())
                            {

                                question.question_id = q_id;

                                section_questions.Add(question);
                                q_id++;
                            }
                        }
                        else
                        {

                            int question_type = Convert.ToInt32(sec.sec_unique_id);
                            foreach (XMLQuestionsListViewModel question in xml_questions.Where(p => p.question_type == question_type).ToList())
                            {
                                question.question_id = q_id;
                                section_questions.Add(question);
                                q_id++;
                            }
                        }

                    }//foreach

                    // Shuffling here happens after the section filter, so questions from different
                    // selections are mixed before renumbering. Without it they stay grouped in
                    // selection order. Neither the take count nor the range applies once sections
                    // are selected.
                    if (session_detail.session_shuffle_questions == 1)
                    {
                        section_questions.Shuffle();
                        List<XMLQuestionsListViewModel> numbered_questions = new List<XMLQuestionsListViewModel>();
                        int q_id_ = 1;
                        foreach (XMLQuestionsListViewModel question in section_questions)
                        {
                            question.question_id = q_id_;
                            numbered_questions.Add(question);
                            q_id_++;
                        }
                        return Tuple.Create(numbered_questions, xml_topics, xml_exam_detail, error_message);
                    }
                    else
                    {
                        return Tuple.Create(section_questions, xml_topics, xml_exam_detail, error_message);
                    }
                }
            }
            else
            {
                // The lists are empty here because no content was parsed. The error text is the
                // fixed string "Error:file_forgery", which replaces any caught message.
                return Tuple.Create(xml_questions, xml_topics, xml_exam_detail, "Error:file_forgery");
            }
        }

        /// <summary>
        /// Inserts one ExamFile row from a parsed header and returns (success, new file_id).
        /// xml_topics is the section count and file_topics the JSON summary, matching what
        /// Get_XML_Data_intial returns. file_name_enc is stored as the folder name.
        /// </summary>
        public Tuple<bool, long> Add_File_To_DB(int xml_topics, XMLExamDetailViewModel xml_exam_detail, string file_name, string file_name_enc, string file_topics)
        {
            bool results = false;
            long generated_id = 0;
            //add file to db
            long unixTimestamp;
            // The local time is wrapped in a DateTimeOffset that carries the machine's offset, so
            // ToUnixTimeSeconds gives seconds since the Unix epoch in UTC. The number is stored as
            // text in file_added_date and, when activation is inherited, in file_activated_date.
            DateTime timenow = DateTime.Now;
            unixTimestamp = new DateTimeOffset(timenow).ToUnixTimeSeconds();

            try
            {
                // A null header inserts nothing, yet the method still reports success, with id 0.
                // Here generated_id 0 is the only sign that no row was added.
                if (xml_exam_detail != null)
                {
                    if (xml_exam_detail.exam_type == 1) //cretified practice
                    {
                        MainModel main = new MainModel();

                        // Only type 1 exams look at earlier files. The result of
                        // IfOldAvailableAndActivated is used only when it is non-null.
                        // Take(1).SingleOrDefault yields its first element, or null when the
                        // result is empty.
                        var exam_io = main.IfOldAvailableAndActivated(xml_exam_detail.dbExamId);
                        if (exam_io != null)  //check if exempted - there is at least one activated - exempted not allowed to renew
                        {
                            ExamFileViewModel ava = exam_io.Take(1).SingleOrDefault();
                            // An earlier activated file whose file_expiry_date_temp is still in
                            // the future lends its activation to the new row. Otherwise the new
                            // row starts unactivated.
                            if (ava.file_expiry_date_temp > DateTime.Now)   //add this to main
                            {
                                using (MyDBContext db = new MyDBContext())   //add exam file
                                {
                                    // The new row copies the earlier file's activation flag,
                                    // account email, both activation keys, purchase key and expiry
                                    // date. Get_XML_Data's type 1 key check then compares against
                                    // those same copied values. Only the activation date is reset
                                    // to now.
                                    ExamFile exam = new ExamFile
                                    {
                                        file_name = file_name,
                                        file_exam_id = (int)xml_exam_detail.dbExamId,
                                        file_folder_name = file_name_enc,
                                        file_added_date = unixTimestamp.ToString(),
                                        file_quesions = xml_exam_detail.exam_total_questions,
                                        file_sections = xml_topics,
                                        file_version = xml_exam_detail.exam_version,

                                        file_code = xml_exam_detail.exam_code,
                                        file_vendor = xml_exam_detail.exam_vendor,
                                        file_desc = xml_exam_detail.exam_desc,

                                        file_type = xml_exam_detail.exam_type,
                                        file_buy_link = xml_exam_detail.nExamLink,
                                        file_section_json = file_topics,
                                        //activation
                                        file_activated = (int)ava.file_activated,
                                        file_account_email = ava.file_account_email,
                                        file_activated_date = unixTimestamp.ToString(),
                                        file_activation_key = ava.file_activation_key,
                                        file_activation_key_r = ava.file_activation_key_r,
                                        file_expiry_date = ava.file_expiry_date,
                                        file_purchase_key = ava.file_purchase_key

                                    };
                                    db.ExamFile.Add(exam);
                                    db.SaveChanges();
                                    // file_id is read after SaveChanges, so it holds the key
                                    // assigned by the save.
                                    generated_id = exam.file_id;
                                }
                            }
                            else
                            {
                                // For an expired earlier file, a plain row is written. exam_type
                                // is 1 on this path, so the conditional sets file_activated to 0,
                                // and no activation fields are copied.
                                using (MyDBContext db = new MyDBContext())   //add exam file
                                {
                                    ExamFile exam = new ExamFile
                                    {
                                        file_name = file_name,
                                        file_exam_id = (int)xml_exam_detail.dbExamId,
                                        file_folder_name = file_name_enc,
                                        file_added_date = unixTimestamp.ToString(),
                                        file_quesions = xml_exam_detail.exam_total_questions,
                                        file_sections = xml_topics,
                                        file_version = xml_exam_detail.exam_version,

                                        file_code = xml_exam_detail.exam_code,
                                        file_vendor = xml_exam_detail.exam_vendor,
                                        file_desc = xml_exam_detail.exam_desc,

                                        file_type = xml_exam_detail.exam_type,
                                        file_buy_link = xml_exam_detail.nExamLink,
                                        file_section_json = file_topics,
                                        //activation
                                        file_activated = xml_exam_detail.exam_type == 2 ? 1 : 0
                                    };
                                    db.ExamFile.Add(exam);
                                    db.SaveChanges();
                                    generated_id = exam.file_id;
                                }
                            }
                        }
                        else
                        {
                            // No earlier activated file was returned, so the row is written the
                            // same way as in the expired case, unactivated.
                            using (MyDBContext db = new MyDBContext())   //add exam file
                            {
                                ExamFile exam = new ExamFile
                                {
                                    file_name = file_name,
                                    file_exam_id = (int)xml_exam_detail.dbExamId,
                                    file_folder_name = file_name_enc,
                                    file_added_date = unixTimestamp.ToString(),
                                    file_quesions = xml_exam_detail.exam_total_questions,
                                    file_sections = xml_topics,
                                    file_version = xml_exam_detail.exam_version,

                                    file_code = xml_exam_detail.exam_code,
                                    file_vendor = xml_exam_detail.exam_vendor,
                                    file_desc = xml_exam_detail.exam_desc,

                                    file_type = xml_exam_detail.exam_type,
                                    file_buy_link = xml_exam_detail.nExamLink,
                                    file_section_json = file_topics,
                                    //activation
                                    file_activated = xml_exam_detail.exam_type == 2 ? 1 : 0
                                };
                                db.ExamFile.Add(exam);
                                db.SaveChanges();
                                generated_id = exam.file_id;
                            }
                        }
                    }
                    else //other exams
                    {
                        // Types other than 1 never consult earlier files. Type 2 is stored as
                        // activated (1) and every other type as not activated (0). The (int) cast
                        // narrows dbExamId in C#'s default unchecked context, so an id above
                        // 2147483647 would be stored as a different number.
                        using (MyDBContext db = new MyDBContext())   //add exam file
                        {
                            ExamFile exam = new ExamFile
                            {
                                file_name = file_name,
                                file_exam_id = (int)xml_exam_detail.dbExamId,
                                file_folder_name = file_name_enc,
                                file_added_date = unixTimestamp.ToString(),
                                file_quesions = xml_exam_detail.exam_total_questions,
                                file_sections = xml_topics,
                                file_version = xml_exam_detail.exam_version,

                                file_code = xml_exam_detail.exam_code,
                                file_vendor = xml_exam_detail.exam_vendor,
                                file_desc = xml_exam_detail.exam_desc,

                                file_type = xml_exam_detail.exam_type,
                                file_buy_link = xml_exam_detail.nExamLink,
                                file_section_json = file_topics,
                                //activation
                                file_activated = xml_exam_detail.exam_type == 2 ? 1 : 0
                            };
                            db.ExamFile.Add(exam);
                            db.SaveChanges();
                            generated_id = exam.file_id;
                        }
                    }
                }

                results = true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from the lookup, the context or SaveChanges, is swallowed
                // and reported only as false.
                results = false;
            }

            return Tuple.Create(results, generated_id);
        }

        /// <summary>
        /// This has the same body as Add_File_To_DB, which is also synchronous. Because both exist
        /// side by side, a change to the stored columns or the activation rules must be applied to
        /// both to keep inserted rows alike.
        /// </summary>
        public Tuple<bool, long> Add_File_To_DB_sync(int xml_topics, XMLExamDetailViewModel xml_exam_detail, string file_name, string file_name_enc, string file_topics)
        {
            bool results = false;
            long generated_id = 0;
            //add file to db
            long unixTimestamp;
            DateTime timenow = DateTime.Now;
            unixTimestamp = new DateTimeOffset(timenow).ToUnixTimeSeconds();

            try
            {
                if (xml_exam_detail != null)
                {
                    if (xml_exam_detail.exam_type == 1) //cretified practice
                    {
                        MainModel main = new MainModel();

                        var exam_io = main.IfOldAvailableAndActivated(xml_exam_detail.dbExamId);
                        if (exam_io != null)  //check if exempted - there is at least one activated - exempted not allowed to renew
                        {
                            ExamFileViewModel ava = exam_io.Take(1).SingleOrDefault();
                            if (ava.file_expiry_date_temp > DateTime.Now)   //add this to main
                            {
                                using (MyDBContext db = new MyDBContext())   //add exam file
                                {
                                    ExamFile exam = new ExamFile
                                    {
                                        file_name = file_name,
                                        file_exam_id = (int)xml_exam_detail.dbExamId,
                                        file_folder_name = file_name_enc,
                                        file_added_date = unixTimestamp.ToString(),
                                        file_quesions = xml_exam_detail.exam_total_questions,
                                        file_sections = xml_topics,
                                        file_version = xml_exam_detail.exam_version,

                                        file_code = xml_exam_detail.exam_code,
                                        file_vendor = xml_exam_detail.exam_vendor,
                                        file_desc = xml_exam_detail.exam_desc,

                                        file_type = xml_exam_detail.exam_type,
                                        file_buy_link = xml_exam_detail.nExamLink,
                                        file_section_json = file_topics,
                                        //activation
                                        file_activated = (int)ava.file_activated,
                                        file_account_email = ava.file_account_email,
                                        file_activated_date = unixTimestamp.ToString(),
                                        file_activation_key = ava.file_activation_key,
                                        file_activation_key_r = ava.file_activation_key_r,
                                        file_expiry_date = ava.file_expiry_date,
                                        file_purchase_key = ava.file_purchase_key

                                    };
                                    db.ExamFile.Add(exam);
                                    db.SaveChanges();
                                    generated_id = exam.file_id;
                                }
                            }
                            else
                            {
                                using (MyDBContext db = new MyDBContext())   //add exam file
                                {
                                    ExamFile exam = new ExamFile
                                    {
                                        file_name = file_name,
                                        file_exam_id = (int)xml_exam_detail.dbExamId,
                                        file_folder_name = file_name_enc,
                                        file_added_date = unixTimestamp.ToString(),
                                        file_quesions = xml_exam_detail.exam_total_questions,
                                        file_sections = xml_topics,
                                        file_version = xml_exam_detail.exam_version,

                                        file_code = xml_exam_detail.exam_code,
                                        file_vendor = xml_exam_detail.exam_vendor,
                                        file_desc = xml_exam_detail.exam_desc,

                                        file_type = xml_exam_detail.exam_type,
                                        file_buy_link = xml_exam_detail.nExamLink,
                                        file_section_json = file_topics,
                                        //activation
                                        file_activated = xml_exam_detail.exam_type == 2 ? 1 : 0
                                    };
                                    db.ExamFile.Add(exam);
                                    db.SaveChanges();
                                    generated_id = exam.file_id;
                                }
                            }
                        }
                        else
                        {
                            using (MyDBContext db = new MyDBContext())   //add exam file
                            {
                                ExamFile exam = new ExamFile
                                {
                                    file_name = file_name,
                                    file_exam_id = (int)xml_exam_detail.dbExamId,
                                    file_folder_name = file_name_enc,
                                    file_added_date = unixTimestamp.ToString(),
                                    file_quesions = xml_exam_detail.exam_total_questions,
                                    file_sections = xml_topics,
                                    file_version = xml_exam_detail.exam_version,

                                    file_code = xml_exam_detail.exam_code,
                                    file_vendor = xml_exam_detail.exam_vendor,
                                    file_desc = xml_exam_detail.exam_desc,

                                    file_type = xml_exam_detail.exam_type,
                                    file_buy_link = xml_exam_detail.nExamLink,
                                    file_section_json = file_topics,
                                    //activation
                                    file_activated = xml_exam_detail.exam_type == 2 ? 1 : 0
                                };
                                db.ExamFile.Add(exam);
                                db.SaveChanges();
                                generated_id = exam.file_id;
                            }
                        }
                    }
                    else //other exams
                    {
                        using (MyDBContext db = new MyDBContext())   //add exam file
                        {
                            ExamFile exam = new ExamFile
                            {
                                file_name = file_name,
                                file_exam_id = (int)xml_exam_detail.dbExamId,
                                file_folder_name = file_name_enc,
                                file_added_date = unixTimestamp.ToString(),
                                file_quesions = xml_exam_detail.exam_total_questions,
                                file_sections = xml_topics,
                                file_version = xml_exam_detail.exam_version,

                                file_code = xml_exam_detail.exam_code,
                                file_vendor = xml_exam_detail.exam_vendor,
                                file_desc = xml_exam_detail.exam_desc,

                                file_type = xml_exam_detail.exam_type,
                                file_buy_link = xml_exam_detail.nExamLink,
                                file_section_json = file_topics,
                                //activation
                                file_activated = xml_exam_detail.exam_type == 2 ? 1 : 0
                            };
                            db.ExamFile.Add(exam);
                            db.SaveChanges();
                            generated_id = exam.file_id;
                        }
                    }
                }

                results = true;
            }
            catch (Exception ex)
            {
                results = false;
            }

            return Tuple.Create(results, generated_id);
        }
        /// <summary>
        /// Replaces the stored section JSON of one file and returns true once saved. If no row has
        /// that file_id, FirstOrDefault gives null, the assignment throws, and the catch turns that
        /// into false. Database errors are reported the same way.
        /// </summary>
        public bool Update_File_Sections_To_DB(long file_id, string file_topics)
        {
            bool results = false;
            try
            {
                using (MyDBContext db = new MyDBContext())
                {
                    var data = db.ExamFile.Where(p=> p.file_id == file_id).FirstOrDefault();
                    data.file_section_json = file_topics;
                    db.SaveChanges();
                }

                results = true;

            }
            catch(Exception ex)
            {
                results = false;
            }

            return results;
        }

        /// <summary>
        /// Parses a question's map string as its own XML document and returns the img attribute of
        /// a root map element. Null comes back when the root is not map. Malformed XML and a
        /// missing img attribute raise exceptions that the empty catch swallows, which also leaves
        /// null.
        /// </summary>
        private string get_map_code_img(string q_map)
        {
            string result = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(q_map);

                XmlNode map_node = xmlDoc.DocumentElement.SelectSingleNode("/map");

                if (map_node != null)
                {
                    XmlAttribute img_node = map_node.Attributes["img"];
                    result = img_node.Value;
                }

            }
            catch (Exception ex)
            {
            }

            return result;
        }



        /// <summary>
        /// Rebuilds a past session for review. It parses every question and answer without the
        /// file-record check, the key check or shuffling, then overlays the per-question state
        /// saved in session_detail.session_json. At the end it keeps only questions present in that
        /// JSON, ordered by their saved ids.
        /// </summary>
        public async Task<Tuple<List<XMLQuestionsListViewModel>, List<XMLSectionViewModel>, XMLExamDetailViewModel, string>> Get_XML_Data_History(string input_xml, SessionExamViewModel session_detail)
        {
            List<XMLQuestionsListViewModel> xml_questions = new List<XMLQuestionsListViewModel>();
            List<XMLSectionViewModel> xml_topics = new List<XMLSectionViewModel>();
            XMLExamDetailViewModel xml_exam_detail = new XMLExamDetailViewModel();
            string error_message = null;

            await Task.Run(() =>
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(input_xml);

                    XmlNode exam_node = xmlDoc.DocumentElement.SelectSingleNode("/exam");

                    if (exam_node != null)
                    {
                        XmlAttribute exam_code_node = exam_node.Attributes["code"];
                        XmlAttribute exam_vendor_node = exam_node.Attributes["vendor"];
                        XmlAttribute exam_description_node = exam_node.Attributes["description"];
                        XmlAttribute exam_version_node = exam_node.Attributes["version"];

                        XmlAttribute nExamId_node = exam_node.Attributes["nExamId"];
                        XmlAttribute dbExamId_node = exam_node.Attributes["dbExamId"];

                        XmlAttribute case_studies_node = exam_node.Attributes["case_studies"];
                        XmlAttribute case_studies_q_node = exam_node.Attributes["case_studies_questions"];
                        XmlAttribute total_q_node = exam_node.Attributes["total"];
                        XmlAttribute type_node = exam_node.Attributes["type"];

                        xml_exam_detail.exam_code = exam_code_node.Value;
                        xml_exam_detail.exam_vendor = exam_vendor_node.Value;
                        xml_exam_detail.exam_desc = exam_description_node.Value;
                        xml_exam_detail.exam_version = exam_version_node.Value;

                        xml_exam_detail.nExamId = nExamId_node.Value;
                        xml_exam_detail.dbExamId = Convert.ToInt64(dbExamId_node.Value);
                        if (case_studies_node != null)
                        {
                            xml_exam_detail.case_studies = Convert.ToInt32(case_studies_node.Value);
                        }
                        if (case_studies_q_node != null)
                        {
                            xml_exam_detail.case_studies_q = Convert.ToInt32(case_studies_q_node.Value);
                        }
                        xml_exam_detail.exam_total_questions = Convert.ToInt32(total_q_node.Value);
                        xml_exam_detail.exam_type = Convert.ToInt32(type_node.Value);
                    }

                    //sections
                    XmlNodeList topic_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/topic");
                    if (topic_nodes.Count > 0)
                    {
                        foreach (XmlNode topic_node in topic_nodes)
                        {
                            XMLSectionViewModel section_item = new XMLSectionViewModel();
                            string sect_content = topic_node.InnerText;
                            XmlAttribute nTopicId_node = topic_node.Attributes["nTopicId"];
                            XmlAttribute nTopicNum_node = topic_node.Attributes["nTopicNum"];
                            XmlAttribute sDescription_node = topic_node.Attributes["sDescription"];

                            section_item.section_id = nTopicNum_node.Value;
                            section_item.section_text = sDescription_node.Value;
                            section_item.section_unique_id = nTopicId_node.Value;
                            if (sect_content != null)
                            {
                                section_item.section_overview = sect_content;
                            }
                            xml_topics.Add(section_item);
                        }
                    }

                    //questions
                    XmlNodeList question_nodes = xmlDoc.DocumentElement.SelectNodes("/exam/question");
                    // Unlike Get_XML_Data, this loop does not assign question_id. It stays unset
                    // until the session JSON supplies one, and that later decides whether the
                    // question is kept.
                    foreach (XmlNode question_node in question_nodes)
                    {
                        XMLQuestionsListViewModel q_item = new XMLQuestionsListViewModel();
                        XmlAttribute question_type_node = question_node.Attributes["type"];
                        XmlAttribute question_status_node = question_node.Attributes["status"];
                        XmlAttribute question_unique_id_node = question_node.Attributes["nQuestionId"];
                        XmlAttribute question_topic_id_node = question_node.Attributes["nTopicId"];

                        XmlNode question_html = question_node.SelectSingleNode("qcontent");
                        XmlNode question_map_node = question_node.SelectSingleNode("map");
                        XmlNode question_explaination = question_node.SelectSingleNode("explanation");

                        XmlNodeList answer_nodes = question_node.SelectNodes("answer");

                        q_item.question_type = Convert.ToInt32(question_type_node.Value);
                        q_item.question_status = question_status_node.Value;
                        q_item.question_unique_id = question_unique_id_node.Value;
                        // nTopicId, qcontent, map and explanation are required here, as in
                        // Get_XML_Data. Session type 3 starts question_user_answer_correct at
                        // true, but the overlay below overwrites it from q_usr_corr for every
                        // question found in the session JSON.
                        q_item.question_topic_unique_id = question_topic_id_node.Value;
                        //get question html
                        q_item.question_html = question_html.InnerText;
                        q_item.question_html_temp = question_html.InnerText;
                        q_item.question_map = question_map_node.InnerText;
                        q_item.question_explaination = question_explaination.InnerText;
                        if (session_detail.session_type == 3)   //quiz
                        {
                            q_item.question_user_answer_correct = true;
                        }
                        else
                        {
                            q_item.question_user_answer_correct = false;
                        }

                        List<XMLAnswerViewModel> xml_answers = new List<XMLAnswerViewModel>();
                        //get answers
                        foreach (XmlNode answer_node in answer_nodes)
                        {
                            string answer_html = answer_node.InnerText;
                            XmlAttribute answer_mark_node = answer_node.Attributes["correct"];
                            XmlAttribute answer_unique_id_node = answer_node.Attributes["nAnswerId"];

                            XMLAnswerViewModel xml_answer = new XMLAnswerViewModel();
                            xml_answer.answer_correct = Convert.ToInt32(answer_mark_node.Value);
                            xml_answer.answer_unique_id = answer_unique_id_node.Value;
                            xml_answer.answer_html = answer_html;
                            xml_answers.Add(xml_answer);
                        }
                        // Answers keep document order and receive no answer_id here. The saved
                        // a_id values applied below restore the order the user saw.
                        if (xml_answers.Count > 0)
                        {
                            q_item.XMLAnswer = xml_answers;
                        }
                        xml_questions.Add(q_item);
                    }
                    xml_exam_detail.exam_total_questions = xml_questions.Count();
                }
                catch (Exception ex)
                {
                    error_message = ex.Message;
                }
            });

            // The overlay has its own try block, so it runs even when the parse failed. An
            // exception here replaces the parse's message in error_message.
            try
            {
                // session_json must be an object whose question property is an array. Each entry
                // carries q_id (the display position), q_u_id (the nQuestionId), q_t (the type),
                // q_usr_corr, q_usr_answered, q_usr_mark, q_usr_map, an optional q_usr_note and an
                // answers array.
                foreach (var session_obj in JObject.Parse(session_detail.session_json)["question"].Children())
                {
                    int? q_id = Convert.ToInt32(session_obj["q_id"]);
                    string q_uni_id = session_obj["q_u_id"].ToString();
                    long q_type = Convert.ToInt64(session_obj["q_t"]);
                    bool q_user_correct = Convert.ToBoolean(session_obj["q_usr_corr"]);
                    bool q_user_answered = Convert.ToBoolean(session_obj["q_usr_answered"]);

                    bool? q_user_marked = null;
                    bool? q_user_noted = null;
                    string q_user_note = null;
                    // q_usr_mark and q_usr_map must be present, with an empty string meaning not
                    // set, because ToString is called on them without a null check. q_usr_note
                    // alone may be missing. An unset mark leaves question_marked null rather than
                    // false.
                    if (session_obj["q_usr_mark"].ToString() != "")
                    {
                        q_user_marked = Convert.ToBoolean(session_obj["q_usr_mark"]);
                    }
                    string unique_user_map = null;
                    if (session_obj["q_usr_map"].ToString() != "")
                    {
                        unique_user_map = session_obj["q_usr_map"].ToString();
                    }
                    if (session_obj["q_usr_note"] != null)
                    {
                        if (session_obj["q_usr_note"].ToString() != "")
                        {
                            // A non-empty note is Base64 text decoded as UTF-8. Invalid Base64
                            // throws FormatException into the catch. question_noted becomes true
                            // only for a non-empty note and stays null otherwise. question_comment
                            // becomes an empty string when the note is empty or missing.
                            var base64EncodedBytes = System.Convert.FromBase64String(session_obj["q_usr_note"].ToString());
                            q_user_note = Encoding.UTF8.GetString(base64EncodedBytes);
                            q_user_noted = true;
                        }
                        else
                        {
                            q_user_note = "";
                        }
                    }
                    else
                    {
                        q_user_note = "";
                    }

                    // The saved entry is matched to its parsed question by nQuestionId. If the id
                    // is not in the XML, xml_data is null and the next assignment throws. The
                    // catch then skips the remaining entries and the final filter, so questions
                    // come back in document order.
                    var xml_data = xml_questions.Where(p => p.question_unique_id == q_uni_id).FirstOrDefault();
                    xml_data.question_marked = q_user_marked;
                    xml_data.question_comment = q_user_note;
                    xml_data.question_noted = q_user_noted;
                    xml_data.question_user_answer_correct = q_user_correct;
                    // The saved q_id becomes question_id. The filter after the loop drops every
                    // question that received none, so questions absent from the session JSON are
                    // left out of the review.
                    xml_data.question_id = q_id;
                    xml_data.question_answered = q_user_answered;

                    // Types 3, 4 and 5, checked on the parsed XML type, get the user's saved map
                    // string back as it was. All other types restore per-answer state instead.
                    // Each saved answer is matched to an XML answer by nAnswerId, answer_id is set
                    // from a_id, and answer_user_correct from a_usr, where an empty a_usr means
                    // false.
                    if (xml_data.question_type == 3 || xml_data.question_type == 4 || xml_data.question_type == 5)
                    {
                        xml_data.question_map_user = unique_user_map;
                    }
                    else
                    {
                        foreach (var answer_obj in session_obj["answers"].Children())
                        {
                            string answer_uni_id = answer_obj["a_u_id"].ToString();
                            // SingleOrDefault throws if two answers share an nAnswerId. A saved id
                            // that is not in the XML yields null. Either case ends the overlay in
                            // the catch.
                            var xml_answer_data = xml_data.XMLAnswer.Where(p => p.answer_unique_id == answer_uni_id).SingleOrDefault();

                            int? answer_id = Convert.ToInt32(answer_obj["a_id"]);
                            xml_answer_data.answer_id = answer_id;

                            if (answer_obj["a_usr"].ToString() != "")
                            {
                                bool answer_user_correct = Convert.ToBoolean(answer_obj["a_usr"]);
                                xml_answer_data.answer_user_correct = answer_user_correct;
                            }
                            else
                            {
                                xml_answer_data.answer_user_correct = false;
                            }
                        }
                    }

                    // This branch tests q_t from the session JSON, not the XML type. For single
                    // and multiple choice, the map is rebuilt from the restored answers ordered by
                    // answer_id, as {"answers":[...]}. In each entry the answer_id key holds the
                    // answer's nAnswerId, not its position. Example: answers X and Y restored with
                    // answer_id 2 and 1 produce Y's entry first.
                    if (q_type == 1 || q_type == 2)   //get unique map  for single or multiple choice on hostory - since it is now altered/maybe
                    {
                        string unique_user_map2 = new JObject(
                                                    new JProperty("answers",
                                                        new JArray(
                                                            from p in xml_data.XMLAnswer.OrderBy(p => p.answer_id)
                                                            select new JObject(
                                                                    new JProperty("answer_id", p.answer_unique_id),
                                                                    new JProperty("answer_correct", p.answer_correct),
                                                                    new JProperty("answer_by_user", p.answer_user_correct)
                                                                ))))
                                                                .ToString();

                        xml_data.question_map_user = unique_user_map2;
                    }
                }
                //redo // rearrage questions
                xml_questions = xml_questions.Where(p => p.question_id != null).OrderBy(p => p.question_id).ToList();

            }
            catch (Exception ex)
            {
                error_message = ex.Message;
            }

            return Tuple.Create(xml_questions, xml_topics, xml_exam_detail, error_message);
        }



        /// <summary>
        /// Reads every ExamFile row into memory and collects the ids of rows whose section JSON is
        /// null or lacks total_single_q. Those are summaries without the per-type totals that
        /// Get_XML_Data_intial writes. The test is a plain substring match on the stored text, so
        /// the key appearing anywhere in it counts.
        /// </summary>
        public async Task<Tuple<bool, List<long>>> Fix_Question_Types()
        {
            List<long> files_fix = new List<long>();
            bool results = false;
            try
            {
                using (MyDBContext db = new MyDBContext())
                {
                    var data = db.ExamFile.ToList();
                    foreach (ExamFile d in data)
                    {
                        if (d.file_section_json == null)
                        {
                            files_fix.Add(d.file_id);
                        }
                        else
                        {
                            if (!d.file_section_json.Contains("total_single_q"))
                            {
                                files_fix.Add(d.file_id);
                            }
                        }
                    }
                }

                results = false;
            }
            catch (Exception ex)
            {
                results = true;

            }

            return Tuple.Create(results, files_fix);
        }


    }
}
