/*
 * Holds the fixed CPSS and ActiveCheck paths, built from ProgramFiles once when the type
 * initializes. Later changes to ProgramFiles do not affect them.
 */
namespace IXVEVO.ActiveCheckLocalMode.Ccl
{
    public struct ACLMConstants
    {
        /// <summary>
        /// If ProgramFiles is unset, the null concatenates as empty, so the path becomes
        /// "/MellaDor/CPSS".
        /// </summary>
        public static readonly string CPSSHomeConstant = (System.Environment.GetEnvironmentVariable("ProgramFiles") + "/MellaDor/CPSS");
        public static readonly string ACLMHomeConstant = (ACLMConstants.CPSSHomeConstant + "/ActiveCheck");
        public static readonly string ACLMConfigFileConstant = (ACLMConstants.ACLMHomeConstant + "/ACLM.config");
        public static readonly string ACLMRunningSemFileConstant = (ACLMConstants.ACLMHomeConstant + "/ACLMRunning.sem");
    }
}
