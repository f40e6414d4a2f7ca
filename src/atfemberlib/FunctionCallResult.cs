/*
 * Outcome of an Ember+ function call: a success flag and its result values joined as text.
 */
using System;

namespace atfemberlib
{
    public class FunctionCallResult
    {
        public bool Success { get; set; }
        public String Response { get; set; }
    }
}
