/*
 * A list of update entities that passes one variable dictionary to each entity in list order.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    public class UpdateCollection : List<UpdateEntity>
    {
        internal void ApplyVariables(Dictionary<String, String> varDic)
        {
            foreach (UpdateEntity u in this)
            {
                u.ApplyVariables(varDic);
            }
        }
    }
}
