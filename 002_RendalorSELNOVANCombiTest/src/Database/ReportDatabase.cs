using System;
using System.Collections.ObjectModel;
using System.IO;
using Rendalor.SELNOVAN.CombiTest.Execution;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest.Database
{
    /// <summary>
    /// Database of run reports in a .crd file, with default name "Reports.crd", kept in the same
    /// one-file store as the plan catalog.
    /// </summary>
    public class ReportDatabase : Catalog<Report, ReportProperties>, IReportDatabase
    {
        public const string FileExtension = "crd";
        public const string DefaultFileName = "Reports." + ReportDatabase.FileExtension;

        protected ReportDatabase(string fileName) : base(fileName)
        {
            SetCascade(typeof(Report));
            SetCascade(typeof(ResultController));
        }

        /// <summary>
        /// Opens the database file, or creates it when it does not exist. The object types are
        /// the plug-ins' types held in the results.
        /// </summary>
        public static ReportDatabase Create(string fileName, Collection<Type> objectTypes)
        {
            ReportDatabase database = new ReportDatabase(fileName);

            foreach (Type objectType in objectTypes)
            {
                database.SetCascade(objectType);
            }

            database.Open();

            return database;
        }

        /// <summary>
        /// Copies the named reports of a database into a new database file, replacing a file of
        /// that name, and returns the new database.
        /// </summary>
        public static ReportDatabase SaveReports(IReportDatabase database, Collection<string> reportNames,
                                                 string newDatabaseFileName, Collection<Type> objectTypes)
        {
            if (Path.GetFullPath(newDatabaseFileName) == Path.GetFullPath(database.FileName))
            {
                throw new ArgumentException("The reports cannot be saved into the database they come from.");
            }

            if (File.Exists(newDatabaseFileName))
            {
                File.Delete(newDatabaseFileName);
            }

            ReportDatabase newDatabase = ReportDatabase.Create(newDatabaseFileName, objectTypes);

            foreach (string name in reportNames)
            {
                Report report = database.Item(name);
                if (report != null)
                {
                    newDatabase.Store(report);
                }
            }

            return newDatabase;
        }
    }
}
