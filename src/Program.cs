using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.Resources;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace Welririx
{
    /// <summary>
    /// The start of the back end: runs one address validation or presort job on the records of a data file.
    /// </summary>
    internal static class Program
    {
        private const String Usage = @"Usage: Backend.exe JOB FILE [FIELD...]
  JOB   address | component | contact | seasonal    one AddressPro lookup for each record
        addresses | contacts | seasonals | presort   one Anchor batch job for all the records
  FILE  a DataSet written as XML (DataSet.ReadXml); its first table holds the records
  FIELD for component: the column names handed to ValidateUSComponent
The records are written back as XML to standard output, the result to standard error.";

        /// <summary>
        /// Runs the job named on the command line and exits with 0 when its result is a success, else 1.
        /// </summary>
        /// <param name="args">The job, the data file and, for component, the field names.</param>
        /// <returns>The exit code.</returns>
        private static int Main(String[] args)
        {
            String[] jobs = { "address", "component", "contact", "seasonal", "addresses", "contacts", "seasonals", "presort" };

            if (args.Length < 2 || !jobs.Contains(args[0]) || !File.Exists(args[1]))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            DataSet data = new DataSet();
            data.ReadXml(args[1]);

            Result result = Run(args[0], ref data, args.Skip(2).ToArray());

            data.WriteXml(Console.Out);
            Console.Out.WriteLine();
            Console.Error.WriteLine("{0} {1}: {2}", result.Severity, result.Code, result.Message);

            return result.IsSuccess ? 0 : 1;
        }

        /// <summary>
        /// Runs a job on the records of the first table of the data.
        /// </summary>
        /// <param name="job">The name of the job.</param>
        /// <param name="data">The records; presort replaces them with the sorted ones.</param>
        /// <param name="fields">For component, the field names handed to ValidateUSComponent.</param>
        /// <returns>The result of the job, the results of each record's lookup added up.</returns>
        private static Result Run(String job, ref DataSet data, String[] fields)
        {
            DataTable table = data.Tables[0];
            String key = job.StartsWith("contact") || job.StartsWith("seasonal") ? "CNTCTKEY" : "ADDRKEY";

            if (table.Columns.Contains(key))
            {
                table.PrimaryKey = new DataColumn[] { table.Columns[key] };
            }

            AnchorUSComponent anchor = new AnchorUSComponent();
            Result result = Result.Success;

            switch (job)
            {
                case "addresses":
                    return anchor.ValidateUSAddressCollection(data);
                case "contacts":
                    return anchor.ValidateUSContactCollection(data, "Contact");
                case "seasonals":
                    return anchor.ValidateUSContactCollection(data, "Seasonal");
                case "presort":
                    return anchor.MailUSPresort(ref data);
            }

            foreach (DataRow row in table.Rows)
            {
                switch (job)
                {
                    case "address":
                        result += anchor.ValidateUSAddress(new USAddress(row));
                        break;
                    case "component":
                        result += anchor.ValidateUSComponent(new Component(row), true, fields);
                        break;
                    case "contact":
                        result += anchor.ValidateUSContact(new Contact(row));
                        break;
                    case "seasonal":
                        result += anchor.ValidateUSContactSeasonal(new Contact(row));
                        break;
                }
            }

            return result;
        }
    }
}
