/*
 * Command-line entry point that needs exactly one argument, the folder of test campaign XML files,
 * and otherwise prints usage and returns. It sets up log4net's basic console configuration for the
 * entry assembly's repository and attaches console printers to the runner's events. Only then does
 * it start the runner on the folder, so every event raised during the run is printed.
 */
using log4net;
using log4net.Config;
using System;
using System.Reflection;

namespace atftestservice
{
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: atf-testservice <folder of test campaign xml files>");
                return;
            }
            BasicConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()));
            ITestService runner = new ATFRunner();
            runner.TestNotification += (sender, message) => Console.WriteLine(message);
            // Progress is printed as done over total, for example 3/10.
            runner.TestProgressUpdate += (sender, progress) => Console.WriteLine(progress.TestsDone + "/" + progress.TotalNumberOfTests);
            runner.TestResultNotification += (sender, campaign) =>
            {
                Console.WriteLine(campaign.name);
                foreach (TestCase testCase in campaign.testCases)
                {
                    // Each test case gets one indented line with its name, then either passed or
                    // failed followed by the error message.
                    Console.WriteLine("  " + testCase.name + ": " + (testCase.testResult.failed ? "failed: " + testCase.testResult.errorMessage : "passed"));
                }
            };
            runner.startTests(args[0]);
        }
    }
}
