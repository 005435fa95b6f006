/*
 * Decides whether a newer version of a component is published. It downloads the master catalog ini
 * from MasterCatalogAddress, reads the remote version under an ini key and compares it with the
 * version recorded in the registry. The four component methods differ only in the registry subkey,
 * value name and ini key they pass to CheckForUpdate. MasterCatalogAddress must be set before any
 * check, because the connectivity test builds a Uri from it.
 */
using System;
using System.Net;

using IXVEVO.ActiveCheckLocalMode.Ccl;
using IXVEVO.ActiveCheckLocalMode.ServiceFacade;

namespace IXVEVO.ActiveCheckLocalMode.UpdateEngine
{
    /// <summary>
    /// None is what a check returns when the catalog download or read threw a caught WebException
    /// or NotSupportedException, so callers that act only on the other three values skip that
    /// component.
    /// </summary>
    enum CheckForUpdateResult
    {
        None,
        NotConnected,
        NewVersionFound,
        UptodateVersionAlready
    }

    class Check
    {
        private string masterCatalogAddress = "";
        /// <summary>
        /// Write-only: the caller sets it before checking, and CheckForUpdate uses it both for the
        /// connectivity probe and as the download source.
        /// </summary>
        internal string MasterCatalogAddress
        {
            set
            {
                masterCatalogAddress = value;
            }
        }

        /// <summary>
        /// The core, object and exclusion-list checks share one registry subkey and differ only in
        /// the value name and ini key; the HPAsset check uses its own subkey.
        /// </summary>
        internal CheckForUpdateResult CheckForAclmUpdate()
        {
            return CheckForUpdate("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMCoreVersionConstant, LocalConstants.IniActiveCheckCoreConstant);
        }

        internal CheckForUpdateResult CheckForHPAssetUpdate()
        {
            return CheckForUpdate("MellaDor\\CPSS\\HPAsset", LocalConstants.RegHpAssetVersionConstant, LocalConstants.IniHPAssetConstant);
        }

        internal CheckForUpdateResult CheckForObjectUpdate()
        {
            return CheckForUpdate("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMObjectVersionConstant, LocalConstants.IniActiveCheckObjectConstant);
        }

        internal CheckForUpdateResult CheckForExclusionListUpdate()
        {
            return CheckForUpdate("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMExclusionListConstant, LocalConstants.IniExclusionListConstant);
        }

        /// <summary>
        /// CheckForUpdate
        /// </summary>
        /// <returns>CheckForUpdateResult</returns>
        CheckForUpdateResult CheckForUpdate(string subKey, string keyName, string iniKey)
        {
            LogHelper.LogMsg(string.Format("[ Starting] CheckForUpdate with subKey = {0}, keyName = {1}, iniKey = {2}", subKey, keyName, iniKey));

            // Stays None when an exception is caught below, which keeps a failed catalog read
            // apart from both a missing connection and an up-to-date result.
            CheckForUpdateResult result = CheckForUpdateResult.None;
            
            // Connectivity is probed against the catalog address itself before any download is
            // tried.
            if (!InternetHelper.IsConnected(new Uri(masterCatalogAddress)))
            {
                result = CheckForUpdateResult.NotConnected;
            }
            else
            {
                try
                {
                    //Download master catalog ini
                    WebHelper.DownloadFile(masterCatalogAddress, LocalConstants.TempMasterCatalogConstant);
                    // The catalog is saved to a fixed temp path; UpdateThread reads that same copy
                    // again later to write the new version into the registry, so the file has to
                    // remain after this call.
                    string remoteVersion = IniHelper.IniReadValue(LocalConstants.IniCPSSCatalogConstant, iniKey, LocalConstants.TempMasterCatalogConstant);
                    string localVersion = RegistryHelper.ReadReg(subKey, keyName);
                    localVersion = string.IsNullOrEmpty(localVersion) ? "1.0.0.0" : localVersion; //HPIE-5208 HPIE-4018
                    LogHelper.LogMsg(string.Format("[ Watching] CheckForUpdate with version: remote = {0}, local = {1}", remoteVersion, localVersion));
                    // Only a true result from IsGreaterVersion means an update; an equal or older
                    // remote version is reported as UptodateVersionAlready.
                    if (VersionHelper.IsGreaterVersion(remoteVersion, localVersion))
                    {
                        //New version found;
                        result = CheckForUpdateResult.NewVersionFound;
                    }
                    else
                    {
                        //Uptodate now;
                        result = CheckForUpdateResult.UptodateVersionAlready;
                    }
                }
                //if network is down, system should not throw it out, just log it out.
                catch (WebException ex)
                {
                    LogHelper.LogMsg(string.Format("[   Failed] Failed to get {0}. Message is {1} ", masterCatalogAddress, ex.Message));
                }
                catch (NotSupportedException ex)
                {
                    LogHelper.LogMsg(string.Format("[   Failed] Failed to get {0}. Message is {1} ", masterCatalogAddress, ex.Message));
                }
            }

            LogHelper.LogMsg(string.Format("[Completed] CheckForUpdate with subKey = {0}, keyName = {1}, iniKey = {2}, result = {3}", subKey, keyName, iniKey, result));
            return result;           
        }
    }
}
