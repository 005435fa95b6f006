/*
 * Holds one run's settings: a description, an input issue-list path, a result path, and Enabled
 * and Append flags, both true by default. Setting either path to text with a '%' marks the run,
 * and ApplyVariables later replaces its %name% tokens and clears the mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    public class HPDObjectRun
    {
        private string description;
        private string inputIssueListFile;
        private string resultIssueResultFile;
        /// <summary>
        /// Only the setters set this to true, and only ApplyVariables sets it back to false.
        /// </summary>
        private bool containsVar;

        private bool enabled = true;
        private bool append = true;

        public string ResultIssueResultFile
        {
            get { return resultIssueResultFile; }
            set
            {
                resultIssueResultFile = value;
                // Contains is called on the value, so setting null throws here.
                if (value.Contains("%")) 
                { containsVar = true; }
           }
        }
        public string InputIssueListFile
        {
            get { return inputIssueListFile; }
            set 
            { 
                inputIssueListFile = value;
                if (value.Contains("%"))
                { containsVar = true; }
            }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public bool Append
        {
            get { return append; }
            set { append = value; }
        }

        internal void ApplyVariables(Dictionary<String, String> varDic)
        {
            if (containsVar)
            {
                // For example, if key HOME maps to C:\x, then %HOME%\in.txt becomes C:\x\in.txt. A
                // lone '%' or an unknown name stays as it is.
                foreach (String s in varDic.Keys)
                {
                    if (inputIssueListFile != null && inputIssueListFile.IndexOf("%" + s + "%") >= 0)
                    { inputIssueListFile = inputIssueListFile.Replace("%" + s + "%", varDic[s]); }
                    if (resultIssueResultFile != null && resultIssueResultFile.IndexOf("%" + s + "%") >= 0)
                    { resultIssueResultFile = resultIssueResultFile.Replace("%" + s + "%", varDic[s]); }
                }
                // Once cleared, later calls skip substitution until a path is set again with a
                // '%'.
                containsVar = false;
            }
        }
    }
}
