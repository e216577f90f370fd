using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValmeTix
{
    /// <summary>
    /// Reads of the options row and of the exam files, and the creation of the database.
    /// </summary>
    public class MainModel
    {
        DatalayerClass dl = new DatalayerClass();

        /// <summary>
        /// The BradeRen app-data folder that holds the database and the stored copy of each file.
        /// </summary>
        public static string AppDataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BradeRen"); }
        }

        /// <summary>
        /// Creates the app-data folder, the tables and the options row 1 where they are missing.
        /// </summary>
        public void CreateDatabase()
        {
            Directory.CreateDirectory(AppDataFolder);
            using (MyDBContext db = new MyDBContext())
            {
                db.Database.EnsureCreated();
                if (!db.MainOption.Any(p => p.option_id == 1))
                {
                    db.MainOption.Add(new MainOption
                    {
                        option_id = 1,
                        option_review_btn = 1,
                        option_prev_btn = 1,
                        option_show_answer_btn = 1,
                        option_pause_btn = 1,
                        option_default_name = "Candidate Name",
                        option_text_size = 100,
                        option_proxy_protocol = 1
                    });
                    db.SaveChanges();
                }
            }
        }

        public OptionsViewModel GetAllOptions()
        {
            using (MyDBContext db = new MyDBContext())
            {
                return db.MainOption.Where(p => p.option_id == 1).SingleOrDefault();
            }
        }

        public ExamFileViewModel GetSingleFileDetail(long id)
        {
            using (MyDBContext db = new MyDBContext())
            {
                ExamFile file = db.ExamFile.Where(p => p.file_id == id).SingleOrDefault();
                return file == null ? null : ToViewModel(file);
            }
        }

        /// <summary>
        /// The activated premium files of an exam, newest first, or null when there is none. An
        /// expiry that does not decrypt counts as past.
        /// </summary>
        public List<ExamFileViewModel> IfOldAvailableAndActivated(long dbExamId)
        {
            using (MyDBContext db = new MyDBContext())
            {
                List<ExamFileViewModel> files = db.ExamFile
                    .Where(p => p.file_exam_id == dbExamId && p.file_type == 1 && p.file_activated == 1)
                    .OrderByDescending(p => p.file_id)
                    .ToList()
                    .Select(ToViewModel)
                    .ToList();
                return files.Count > 0 ? files : null;
            }
        }

        private ExamFileViewModel ToViewModel(ExamFile file)
        {
            ExamFileViewModel model = JObject.FromObject(file).ToObject<ExamFileViewModel>();
            string expiry = file.file_expiry_date == null ? "error" : dl.DecryptString(file.file_expiry_date);
            long expiry_seconds;
            model.file_expiry_date_temp = long.TryParse(expiry, out expiry_seconds) ? dl.UnixTimeStampToDateTime(expiry_seconds) : DateTime.MinValue;
            return model;
        }
    }
}
