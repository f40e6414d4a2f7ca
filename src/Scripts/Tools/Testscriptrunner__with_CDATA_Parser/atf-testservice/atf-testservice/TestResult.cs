/*
 * Outcome of an action or assertion. The parameterless constructor means success with no message,
 * and the other carries a failure flag and message.
 */
using System;

namespace atftestservice
{
    public class TestResult
    {
        public TestResult() { 
            failed = false; 
        }

        public TestResult(Boolean failed, String errorMessage) {
            this.failed = failed; 
            this.errorMessage = errorMessage; 
        }

        public Boolean failed { get; set; }

        public String errorMessage { get; set; }
    }
}
