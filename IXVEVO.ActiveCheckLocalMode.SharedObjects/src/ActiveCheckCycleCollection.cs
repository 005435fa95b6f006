/*
 * Holds a run-type enum and a list of cycles that passes one variable dictionary to each cycle in
 * turn.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    public enum HPAssetRunTypes
    {
        None,
        Standard,
        AddData
    }

    public class ActiveCheckCycleCollection : List<ActiveCheckCycle>
    {
        /// <summary>
        /// Each cycle does its own substitution; an empty list does nothing.
        /// </summary>
        internal void ApplyVariables(Dictionary<String, String> varDic)
        {
            foreach (ActiveCheckCycle acc in this)
            {
                acc.ApplyVariables(varDic);
            }
        }
    }
}
