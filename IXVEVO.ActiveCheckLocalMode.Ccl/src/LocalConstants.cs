/*
 * Holds string constants for the local-mode check: a catalog file name and a path built from it
 * under the TEMP folder, key names, user-facing status messages and numbered phase prefixes.
 */
namespace IXVEVO.ActiveCheckLocalMode.Ccl
{
    public struct LocalConstants
    {
        public const string MasterCatalogFileConstant = "CPSSMasterCatalog.ini";
        /// <summary>
        /// Uses static readonly rather than const because the value is built at runtime from the
        /// TEMP environment variable. For example, TEMP = C:\Temp gives
        /// C:\Temp\ACLM\CPSSMasterCatalog.ini. If TEMP is unset, the null concatenates as empty and
        /// the path starts with \ACLM\.
        /// </summary>
        public static readonly string TempMasterCatalogConstant = (System.Environment.GetEnvironmentVariable("TEMP") + ("\\ACLM\\" + LocalConstants.MasterCatalogFileConstant));
        public const string HPDObjectProcessConstant = "hpdobject";
        public const string RegACLMCoreVersionConstant = "ActiveCheckVersion";
        public const string RegACLMExclusionListConstant = "Exclusion_List";
        public const string RegACLMObjectVersionConstant = "Object_Version";
        public const string RegACLMObjectsPresentConstant = "ObjectsPresent";
        public const string RegHpAssetVersionConstant = "Version";
        public const string IniCPSSCatalogConstant = "CPSS_Catalog";
        public const string IniHPAssetConstant = "HPAsset";
        public const string IniActiveCheckCoreConstant = "ACLM_dotNET_Core";
        public const string IniActiveCheckObjectConstant = "ActiveCheck_Object";
        public const string IniExclusionListConstant = "Exclusion_List";
        public const string NoInternetConnectionConstant = "Connection to ACLM online server cannot be established.";
        public const string AclmAlreadyUptodateVersionConstant = "Active Check Local Mode component is already up-to-date.";
        public const string HPAssetAlreadyUptodateVersionConstant = "HPAsset component is already up-to-date.";
        public const string ObjectAlreadyUptodateVersionConstant = "Object component is already up-to-date.";
        public const string ExclusionListAlreadyUptodateVersionConstant = "ExclusionList component is already up-to-date.";
        /// <summary>
        /// Each prefix holds a bracketed number, stepping by 5 from 0 to 20, then a bracketed phase
        /// label and a trailing " - " so that message text can be appended.
        /// </summary>
        public const string HPSAScriptPhaseOne = "[0] - [Active Check launch] - ";
        public const string HPSAScriptPhaseTwo = "[5] - [Check for updates] - ";
        public const string HPSAScriptPhaseThree = "[10] - [Collecting standard inventory] - ";
        public const string HPSAScriptPhaseFour = "[15] - [Detecting SysID objects] - ";
        public const string HPSAScriptPhaseFive = "[20] - [End of the process] - ";
    }
}
