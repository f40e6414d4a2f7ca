/*
 * Entry point for running tests from a folder, with events for messages, progress and per-campaign
 * results.
 */
using System;

namespace atftestservice
{
    public interface ITestService
    {
        void startTests(string path);
        event EventHandler<string> TestNotification;
        event EventHandler<ATFRunner.TestProgress> TestProgressUpdate;
        event EventHandler<TestCampaign> TestResultNotification;
    }
}
