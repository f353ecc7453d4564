/*
 * Holds a Request together with a list of questions that only the class itself can reach.
 */
using System;
using System.Collections.Generic;
using AuditCore;

namespace DataManager
{
    [Serializable]
    public class RequestBundle
    {
        public Request Request { get; set; }
        private List<Question> Questions { get; set; }
    }
}
