/*
 * Entity Framework Core context over a SQLite database file, exposing the exam file, session and
 * option tables and mapping each entity to a table of the same name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Sqlite;
using System;
using System.IO;
using System.ComponentModel.DataAnnotations.Schema;

namespace ValmeTix
{
    public class MyDBContext : DbContext
    {


        public DbSet<ExamFile> ExamFile { get; set; }

        public DbSet<SessionExam> SessionExam { get; set; }
        public DbSet<MainOption> MainOption { get; set; }




        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The path is rebuilt on every configuration, so each new context opens MainDB.db in a
            // BradeRen subfolder of the user's application-data folder.
            string dbpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("BradeRen", "MainDB.db"));
            optionsBuilder.UseSqlite("Data Source=" + dbpath + ";");
            

        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ExamFile>().ToTable("ExamFile");
            modelBuilder.Entity<SessionExam>().ToTable("SessionExam");
            modelBuilder.Entity<MainOption>().ToTable("MainOption");
        }



    }
}
