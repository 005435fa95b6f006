/*
 * Runs one update pass for a category (App or Object) and reports the result to an UpdateManager.
 * The pass zips the current installation as a backup and builds the list of files to fetch from
 * the master configuration. It then checks each component against the downloaded catalog,
 * downloads and optionally extracts newer files, records the new versions in the registry, copies
 * those versions into the config file and reports completion. Cancellation comes from a registry
 * flag read through Cancelled and is checked before most steps; on cancellation or a captured
 * error the backup is extracted back and the registry versions are reset from the config file.
 * Progress splits 100 points equally over the list entries, accumulates them in currentProgress
 * and sends them through ReportProgressChanged.
 */
using System;
using System.Net.Cache;
using System.IO;
using System.Collections.Generic;
using System.Net;

using IXVEVO.ActiveCheckLocalMode.Ccl;
using IXVEVO.ActiveCheckLocalMode.ServiceFacade;
using IXVEVO.ActiveCheckLocalMode.SharedObjects;

namespace IXVEVO.ActiveCheckLocalMode.UpdateEngine
{
    class UpdateThread
    {

        /// <summary>
        /// One Check instance serves every component; ThreadProc sets its catalog address before
        /// any check runs.
        /// </summary>
        Check check = new Check();
        /// <summary>
        /// PrepareUpdate fills this list for the current category. Its count sets each entry's
        /// progress weight, and Update looks entries up by name in it.
        /// </summary>
        List<UpdateEntity> updateList = new List<UpdateEntity>();
        UpdateManager updateManager = null;
        UpdateCategory category;
        internal UpdateThread(UpdateManager um, UpdateCategory category)
        {
            this.updateManager = um;
            this.category = category;
        }

        private string tempAclm = Environment.GetEnvironmentVariable("TEMP") + "/ACLM/HPActiveCheck.zip";
        private string tempHPAsset = Environment.GetEnvironmentVariable("TEMP") + "/ACLM/HPAsset.zip"; 

        /// <summary>
        /// completed is the 100-point ceiling, currentWeight is the share of those points given to
        /// one list entry, and currentProgress holds the points already earned.
        /// </summary>
        const int completed = 100;
        int currentProgress = 0;
        int currentWeight = 100;
        /// <summary>
        /// This is the default base address for the catalog and all downloads; PrepareUpdate
        /// replaces it with the master configuration's ServerName when that is non-empty.
        /// </summary>
        private string serverName = "http://updates.example";
        private const string ACLMFileConstant = "HPActiveCheck.zip";
        private const string HPAssetFileConstant = "HPAsset.zip";
        private const string exclusionListConstant = "FilteredObjects.xml";
        private const string addDataConstant = "AddData.cab";
        private const string booleanConstant = "boolean.cab";
        private const string serverHomeFolder = @"/hpapps/onlineDiag/";
        private string masterConfig = "Master.config";

        private bool _cancelled = false;
        /// <summary>
        /// Reads the registry Cancel value under the ActiveCheck key and compares it to "true"
        /// ignoring case. Once it has read true, it stops querying the registry and keeps returning
        /// true.
        /// </summary>
        internal bool Cancelled
        {
            get
            {
                bool value = _cancelled;
                lock (this)
                {
                    if (!_cancelled)
                    {
                        value = string.Compare("true", RegistryHelper.ReadReg("MellaDor\\CPSS\\ActiveCheck", "Cancel"), true) == 0;
                        _cancelled = value;// Once cancelled, always cancelled.
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// The backup taken at the start of ThreadProc lives here; Restore extracts it, and
        /// ThreadProc deletes it at the end.
        /// </summary>
        string backupZipFile = PathHelper.Combine(Environment.GetEnvironmentVariable("TEMP"), "ACLM/ACLM.zip");

        #region API
        /* API */
        internal void SetUpdateManager(UpdateManager um)
        {
            this.updateManager = um;
        }

        internal void SetCategory(UpdateCategory uc)
        {
            this.category = uc;
        }

        /// <summary>
        /// The order of steps matters. The backup comes before any download so that Restore has
        /// something to extract. PrepareUpdate runs before the catalog address is built because it
        /// may replace serverName. ReportCompleted is raised before Restore rolls files back.
        /// </summary>
        internal void ThreadProc()
        {
            try
            {
                Exception error = null;
                // If the pass is already cancelled at the start, nothing is backed up or reported,
                // but the finally block still unlocks the running semaphore file.
                if (!Cancelled)
                {
                    LogHelper.LogMsg("Start to update.");
                    //Backupfiles;
                    ZipHelper.CreateZip(backupZipFile, ACLMConstants.CPSSHomeConstant, true, @"-\.log$;-\.sem$", "ActiveCheck;HPAsset");

                    //Prepare refresh list;
                    PrepareUpdate();

                    // CombineFullPath prefixes serverName here because the joined catalog path
                    // contains no colon.
                    check.MasterCatalogAddress = CombineFullPath(serverName, "hpapps", LocalConstants.MasterCatalogFileConstant);
                    // Categories other than Object and App fetch nothing here, yet
                    // SynchAllVersions still runs.
                    switch (category)
                    {
                        case UpdateCategory.Object:

                            UpdateObject(ref error);

                            break;
                        case UpdateCategory.App:

                            UpdateApp(ref error);

                            break;
                        default:
                            break;
                    }
                    //update success then synchornize all versions;
                    SynchAllVersions();

                    ReportCompleted(ref error);

                    // error holds whichever exception a step stored last, and a later successful
                    // step does not clear it; reading Cancelled here also catches a cancel
                    // requested during the final steps.
                    if (Cancelled || error != null)
                    {
                        Restore();
                    }

                    // The backup is removed whether or not it was restored.
                    if (File.Exists(backupZipFile))
                    {
                        File.Delete(backupZipFile);
                    }
                }
            }
            finally
            {
                SemHelper.UnLock(ACLMConstants.ACLMRunningSemFileConstant);
            }
        }

        /// <summary>
        /// Streams the remote file into fileName in 2 KB chunks, creating its folder and
        /// overwriting any existing file, and reports progress after each chunk as a share of the
        /// remote size. A size of zero or less from GetRemoteFileSize counts as a missing file:
        /// nothing is requested and a full 100 percent is reported for the entry.
        /// </summary>
        void Download(string address, string fileName)
        {
            LogHelper.LogMsg(string.Format("[ Starting] Download - downloading file from {0} to {1}", address, fileName));

            //Added for HPIE 2849, verify address exists first
            long fileSize = WebHelper.GetRemoteFileSize(address);
            LogHelper.LogMsg(string.Format("[ Watching] Download - downloading file from {0}(size = {1}) to {2} ", address, fileSize, fileName));
            if (fileSize > 0) //HPIE 2849, compatiable with server.
            {
                long recvBytes = 0;

                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }

                using (WebClient client = new WebClient())
                {
                    // Caching is turned off so that the server's current file is fetched rather
                    // than a stored copy.
                    client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                    using (Stream sr = client.OpenRead(new Uri(address)))
                    {
                        using (Stream sw = new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                        {
                            int count = 0;
                            int bytes = 1024 * 2; //2K each loop
                            byte[] buf = new byte[bytes];
                            while ((count = sr.Read(buf, 0, buf.Length)) > 0)
                            {
                                // On cancel the loop stops and the partial file is closed; Update
                                // then deletes it.
                                if (Cancelled)
                                {
                                    break;
                                }
                                sw.Write(buf, 0, count);
                                recvBytes += count;

                                double rec = recvBytes;
                                double ratio = rec / fileSize;
                                // For example, 6144 bytes received of a 24576-byte file gives a
                                // ratio of 0.25 and a percentage of 25, which
                                // ReportProgressChanged then scales by currentWeight.
                                int percentage = (int)(ratio * 100);
                                ReportProgressChanged(string.Format(LocalConstants.HPSAScriptPhaseTwo + "downloading file from {0} to {1}", address, fileName), percentage);
                            }
                            sw.Flush();
                            sw.Close();
                        }
                        sr.Flush();
                        sr.Close();
                    }
                }
                LogHelper.LogMsg(string.Format("[Completed] Download - downloading file from {0} to {1} ", address, fileName));
            }
            else
            {
                LogHelper.LogMsg(string.Format("[  Aborted] Download - downloading file from {0} to {1} aborted as target file not exists on remote server.", address, fileName));
                ReportProgressChanged(string.Format(LocalConstants.HPSAScriptPhaseTwo + "downloading file from {0} to {1} skipped", address, fileName), completed);
            }
        }

        #endregion

        #region Helper Functions
        /* Helper Functions: */
        void UpdateApp(ref Exception error)
        {
            //1 - ACLM;
            if (!Cancelled)
            {
                // Aclm is checked and updated before HPAsset; a failure in the first is stored in
                // error but does not stop the second.
                UpdateDetailed(UpdateCategory.Aclm, ref error);
            }

            //2 - HPAsset;
            if (!Cancelled)
            {
                UpdateDetailed(UpdateCategory.HPAsset, ref error);
            }
        }

        /// <summary>
        /// The exclusion list gets its own step first. UpdateDetailed(Object) then goes through
        /// UpdateObjects, which skips the exclusion list and both app packages.
        /// </summary>
        void UpdateObject(ref Exception error)
        {
            //1 - FilteredObject.xml :
            if (!Cancelled)
            {     
                UpdateExclusionList(ref error);
            }

            //2.1 - ActiveCheck.Object.All;
            if (!Cancelled)
            {
                UpdateDetailed(UpdateCategory.Object, ref error);
            }
        }

        /// <summary>
        /// Checks one component and acts on the result. NewVersionFound downloads the component and
        /// records the catalog version in the registry; UptodateVersionAlready counts its progress
        /// share as done; NotConnected only logs an error. A None result, left when the catalog
        /// could not be read, does nothing, so that component's progress share is never added.
        /// </summary>
        void UpdateDetailed(UpdateCategory task, ref Exception error)
        {
            CheckForUpdateResult checkResult = CheckForUpdateResult.None;

            switch (task)
            {
                case UpdateCategory.HPAsset:
                    checkResult = check.CheckForHPAssetUpdate();
                    break;
                case UpdateCategory.Aclm:
                    checkResult = check.CheckForAclmUpdate();
                    break;
                case UpdateCategory.Object:
                    checkResult = check.CheckForObjectUpdate();
                    break;
                default:
                    break;
            }

            switch (checkResult)
            {
                case CheckForUpdateResult.NotConnected:
                    LogHelper.LogErr(LocalConstants.NoInternetConnectionConstant);
                    break;
                case CheckForUpdateResult.NewVersionFound:
                    // The listed exception types are stored in error instead of propagating, so
                    // ThreadProc can still sync versions, report and restore. Any other type
                    // propagates out of ThreadProc after its finally unlocks the semaphore.
                    try
                    {
                        switch (task)
                        {
                            case UpdateCategory.HPAsset:
                                {
                                    // Because multiple is false, only the first list entry named
                                    // HPAsset.zip is fetched.
                                    Update(HPAssetFileConstant, false);

                                    //update redigistry version;
                                    if (!Cancelled)
                                    {
                                        // The version comes from the temp catalog copy the check
                                        // just downloaded. It is written only when not cancelled,
                                        // so after a cancel the registry keeps the older version
                                        // and the next check compares against that.
                                        RegistryHelper.WriteReg("MellaDor\\CPSS\\HPAsset", LocalConstants.RegHpAssetVersionConstant, IniHelper.IniReadValue(LocalConstants.IniCPSSCatalogConstant, LocalConstants.IniHPAssetConstant, LocalConstants.TempMasterCatalogConstant));
                                    }
                                }
                                break;

                            case UpdateCategory.Aclm:
                                {
                                    Update(ACLMFileConstant, false);

                                    //update redigistry version;
                                    if (!Cancelled)
                                    {
                                        RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMCoreVersionConstant, IniHelper.IniReadValue(LocalConstants.IniCPSSCatalogConstant, LocalConstants.IniActiveCheckCoreConstant, LocalConstants.TempMasterCatalogConstant));
                                    }
                                }
                                break;
                            case UpdateCategory.Object:
                                {
                                    // For objects, every remaining entry in the list is fetched
                                    // rather than one matched by name.
                                    UpdateObjects();

                                    //update redigistry version;
                                    if (!Cancelled)
                                    {
                                        RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMObjectVersionConstant, IniHelper.IniReadValue(LocalConstants.IniCPSSCatalogConstant, LocalConstants.IniActiveCheckObjectConstant, LocalConstants.TempMasterCatalogConstant));
                                        // Besides the version, a separate registry value is set to
                                        // "true" to mark that objects have been installed.
                                        RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMObjectsPresentConstant, "true");
                                    }
                                }
                                break;

                            default:
                                break;
                        }
                    }
                    catch (WebException ex)
                    {
                        error = ex;
                    }
                    catch (IOException ioEx)
                    {
                        error = ioEx;
                    }
                    catch (UnauthorizedAccessException uaEx)
                    {
                        error = uaEx;
                    }
                    catch (NotSupportedException nsEx)
                    {
                        error = nsEx;
                    }
                    catch (System.Security.SecurityException secEx)
                    {
                        error = secEx;
                    }
                    catch (ObjectDisposedException objEx)
                    {
                        error = objEx;
                    }
                    catch (InvalidOperationException invEx)
                    {
                        error = invEx;
                    }
                    catch (ArgumentException argEx)
                    {
                        error = argEx;
                    }

                    break;
                case CheckForUpdateResult.UptodateVersionAlready:
                    switch (task)
                    {
                        case UpdateCategory.HPAsset:
                            {
                                LogHelper.LogMsg(LocalConstants.HPAssetAlreadyUptodateVersionConstant);
                                ReportProgressChanged(LocalConstants.HPSAScriptPhaseTwo + LocalConstants.HPAssetAlreadyUptodateVersionConstant, completed);
                                ResetProcessPoint(currentWeight);
                            }
                            break;
                        case UpdateCategory.Aclm:
                            {
                                LogHelper.LogMsg(LocalConstants.AclmAlreadyUptodateVersionConstant);
                                ReportProgressChanged(LocalConstants.HPSAScriptPhaseTwo + LocalConstants.AclmAlreadyUptodateVersionConstant, completed);
                                ResetProcessPoint(currentWeight);
                            }
                            break;
                        case UpdateCategory.Object:
                            {
                                LogHelper.LogMsg(LocalConstants.ObjectAlreadyUptodateVersionConstant);
                                // Credits all object entries at once. With 4 entries (weight 25)
                                // this reports 100*3*25/100 = 75 points above currentProgress,
                                // then raises currentProgress by 25*4 = 100; ReportProgressChanged
                                // caps any report at 100.
                                ReportProgressChanged(LocalConstants.HPSAScriptPhaseTwo + LocalConstants.ObjectAlreadyUptodateVersionConstant, completed * (updateList.Count - 1));
                                ResetProcessPoint(currentWeight * updateList.Count);
                            }
                            break;
                        default:
                            break;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs Update(entity) on each entry whose Name equals sourceFile, ignoring case, and stops
        /// after the first match when multiple is false. With no match, nothing is downloaded and
        /// no progress is added.
        /// </summary>
        void Update(string sourceFile, bool multiple)
        {
            foreach (UpdateEntity ent in updateList)
            {
                if (Cancelled)
                {
                    break;
                }
                if (string.Compare(sourceFile, ent.Name, true) == 0)
                {
                    //unzip and destribute;
                    Update(ent);
                    if (!multiple)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The address is built from serverName, serverHomeFolder, ServerLocation and Name. If the
        /// entry allows failover and the primary file's size is not positive, FailOverUri under the
        /// home folder is used instead. The local file takes its name from the final URL. Each
        /// entry adds one currentWeight to currentProgress, whether it was extracted, skipped or
        /// cancelled.
        /// </summary>
        void Update(UpdateEntity ent)
        {
            LogHelper.LogMsg(string.Format("[ Starting] Update - Running Update: " + ent.ServerLocation + "/" + ent.Name));

            string address = CombineFullPath(serverName, serverHomeFolder , ent.ServerLocation, ent.Name);
            if (ent.FailOver && WebHelper.GetRemoteFileSize(address) <= 0)
            {
                address = CombineFullPath(serverName, serverHomeFolder, ent.FailOverUri);
            }
            string fileName = PathHelper.Combine(ent.Destination, GetFileName(address));

            //download;
            Download(address, fileName);

            // Extraction happens only when not cancelled; after a cancel the downloaded file is
            // deleted and any error from that delete is ignored.
            if (!Cancelled)
            {
                if (ent.RequireExtract)
                {
                    Uncompress(fileName, Path.GetDirectoryName(fileName));
                }
            }
            else
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                        //ignore the quiet exception;
                    }
                }
            }
            ResetProcessPoint(currentWeight);

            LogHelper.LogMsg(string.Format("[Completed] Update - Running Update: " + ent.ServerLocation + "/" + ent.Name));
        }

        /// <summary>
        /// Follows the same check, download and registry-record sequence as UpdateDetailed, for the
        /// single exclusion list file, and captures the same exception types into error.
        /// </summary>
        void UpdateExclusionList(ref Exception error)
        {
            LogHelper.LogMsg(string.Format("[ Starting] UpdateExclusionList "));

            CheckForUpdateResult checkResult = check.CheckForExclusionListUpdate();

            switch (checkResult)
            {
                case CheckForUpdateResult.NotConnected:
                    LogHelper.LogErr(LocalConstants.NoInternetConnectionConstant);
                    break;
                case CheckForUpdateResult.NewVersionFound:
                    try
                    {
                        Update(exclusionListConstant, false);

                        if (!Cancelled)
                        {
                            RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMExclusionListConstant, IniHelper.IniReadValue(LocalConstants.IniCPSSCatalogConstant, LocalConstants.IniExclusionListConstant, LocalConstants.TempMasterCatalogConstant));
                        }
                    }
                    catch (WebException ex)
                    {
                        error = ex;
                    }
                    catch (IOException ioEx)
                    {
                        error = ioEx;
                    }
                    catch (UnauthorizedAccessException uaEx)
                    {
                        error = uaEx;
                    }
                    catch (NotSupportedException nsEx)
                    {
                        error = nsEx;
                    }
                    catch (System.Security.SecurityException secEx)
                    {
                        error = secEx;
                    }
                    catch (ObjectDisposedException objEx)
                    {
                        error = objEx;
                    }
                    catch (InvalidOperationException invEx)
                    {
                        error = invEx;
                    }
                    catch (ArgumentException argEx)
                    {
                        error = argEx;
                    }

                    break;
                case CheckForUpdateResult.UptodateVersionAlready:
                    LogHelper.LogMsg(LocalConstants.ExclusionListAlreadyUptodateVersionConstant);
                    ReportProgressChanged(LocalConstants.HPSAScriptPhaseTwo + LocalConstants.ExclusionListAlreadyUptodateVersionConstant, completed);
                    LogHelper.LogMsg(string.Format("Line 590 -> CheckForUpdateResult.UptodateVersionAlready: {0}", currentWeight)); //HPIE-6903
                    // An up-to-date exclusion list is credited with one entry's weight.
                    ResetProcessPoint(currentWeight);
                    break;
                default:
                    break;
            }
            LogHelper.LogMsg(string.Format("[Completed] UpdateExclusionList "));
        }

        /// <summary>
        /// Fetches every listed entry except the two app packages and the exclusion list, which
        /// have their own steps; a cancel stops the loop before the next entry.
        /// </summary>
        void UpdateObjects()
        {
            foreach (UpdateEntity ent in updateList)
            {
                if (Cancelled)
                {
                    break;
                }

                if (string.Compare(HPAssetFileConstant, ent.Name, true) != 0
                    && string.Compare(ACLMFileConstant, ent.Name, true) != 0
                    && string.Compare(exclusionListConstant, ent.Name, true) != 0)
                {
                    Update(ent);
                }
            }
        }

        /// <summary>
        /// Adds point to currentProgress rather than setting it.
        /// </summary>
        void ResetProcessPoint(int point)
        {
            this.currentProgress += point;
        }

        /// <summary>
        /// Reads the master configuration, may replace serverName, rebuilds updateList for the
        /// category and splits 100 progress points equally over the entries. The remainder of that
        /// division is credited up front so the shares add up to 100; for example, 3 entries give a
        /// weight of 33 and a remainder of 1, and 1 + 3*33 = 100.
        /// </summary>
        void PrepareUpdate()
        {
            // The phase-one messages are sent only when the registry Progress value is exactly
            // "0".
            if (string.Compare(RegistryHelper.ReadReg("MellaDor\\CPSS\\ActiveCheck", "Progress"), "0") == 0)
            {
                this.ReportProgressChanged(LocalConstants.HPSAScriptPhaseOne + "Preparing refresh file list.", 0);
            }

            ActiveCheckDetection activeCheckDetection = ActiveCheckParser.ParseMasterConfiguration(PathHelper.Combine(ACLMConstants.ACLMHomeConstant, masterConfig));

            if (!string.IsNullOrEmpty(activeCheckDetection.ServerName))
            {
                this.serverName = activeCheckDetection.ServerName; 
            }

            int left = 0;
            switch (category)
            {   
                case UpdateCategory.App:
                    this.updateList.Clear();
                    // For App, only entries named HPActiveCheck.zip or HPAsset.zip, ignoring case,
                    // are kept.
                    foreach (UpdateEntity ent in activeCheckDetection.GeneralUpdates)
                    {
                        if (Cancelled)
                        {
                            break;
                        }
                        if (string.Compare(ACLMFileConstant, ent.Name, true) == 0
                        || string.Compare(HPAssetFileConstant, ent.Name, true) == 0)
                        {
                            this.updateList.Add(ent);
                        }
                    }
                    break;
                case UpdateCategory.Object:
                    this.updateList.Clear();
                    // For Object, every other general update is kept, followed by the updates of
                    // each enabled cycle, added without removing duplicates.
                    foreach (UpdateEntity ent in activeCheckDetection.GeneralUpdates)
                    {
                        if (Cancelled)
                        {
                            break;
                        }
                        if (string.Compare(ACLMFileConstant, ent.Name, true) != 0 && string.Compare(HPAssetFileConstant, ent.Name, true) != 0)
                        {
                            this.updateList.Add(ent);
                        }
                    }
                    foreach (ActiveCheckCycle ac in activeCheckDetection.ActiveCheckCycleCollection)
                    {
                        if (Cancelled)
                        {
                            break;
                        }
                        LogHelper.LogMsg(ac.Name + ac.Enabled);
                        if (ac.Enabled)
                        {
                            foreach (UpdateEntity ent in ac.Updates)
                            {
                                this.updateList.Add(ent);
                                LogHelper.LogMsg(ent.Name);
                            }
                        }                        
                    }
                    break;
            }

            // With an empty list, the weight keeps its previous value (100 at first) and no
            // remainder is added.
            if (updateList.Count > 0)
            {
                this.currentWeight = completed / updateList.Count;
                left = completed % updateList.Count;

            }
            this.currentProgress += left;

            if (string.Compare(RegistryHelper.ReadReg("MellaDor\\CPSS\\ActiveCheck", "Progress"), "0") == 0)
            {
                this.ReportProgressChanged(LocalConstants.HPSAScriptPhaseOne + "Completed Preparing refresh file list.", left);
            }
        }

        /// <summary>
        /// Uncompress all zip file to its destination dir, and delete the zip file;
        /// </summary>
        private void Uncompress(string zipfile, string dest)
        {
            // Matches .cab to CabHelper and .zip to ZipHelper, ignoring case; a file with any
            // other extension is not extracted but is still deleted.
            if (File.Exists(zipfile))
            {
                FileInfo fi = new FileInfo(zipfile);
                if (string.Compare(fi.Extension, ".cab", true) == 0)
                {
                    CabHelper.Extract(zipfile, dest);
                }
                else if (string.Compare(fi.Extension, ".zip", true) == 0)
                {
                    ZipHelper.ExtractZip(zipfile, dest);
                }
                File.Delete(zipfile);
            }
        }

        /// <summary>
        /// If the joined parts contain a colon, as a URL scheme or a drive letter would, they are
        /// returned on their own. Otherwise they are appended to parentPath after a slash. An empty
        /// join is returned as is, without parentPath.
        /// </summary>
        private string CombineFullPath(string parentPath, params string[] list)
        {
            string path = "";
            string tmpPath = PathHelper.Combine(list);
            if (!string.IsNullOrEmpty(tmpPath) && tmpPath.IndexOf(":") < 0)
            {
                path = parentPath + "/" + tmpPath;
            }
            else
            {
                path = tmpPath;
            }
            return path;
        }

        private string GetFileName(string url)
        {
            return Path.GetFileName(new Uri(url).LocalPath);
        }

        /// <summary>
        /// Copies the four registry versions into the VersionInfo section of the config file, which
        /// Restore later reads back. Because this is skipped on cancel, the config file keeps the
        /// versions from before this run.
        /// </summary>
        private void SynchAllVersions()
        {             
            //Exclusion list
            if(!Cancelled)
            {
                XmlHelper.SetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "ExclusionList", RegistryHelper.ReadReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMExclusionListConstant));                
                XmlHelper.SetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "ActiveCheck", RegistryHelper.ReadReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMCoreVersionConstant));                
                XmlHelper.SetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "Object", RegistryHelper.ReadReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMObjectVersionConstant));                
                XmlHelper.SetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "HPAsset", RegistryHelper.ReadReg("MellaDor\\CPSS\\HPAsset", LocalConstants.RegHpAssetVersionConstant));                
            }
            
        }

        /// <summary>
        /// Extracts the backup over the home folder, then writes the four VersionInfo values from
        /// the config file back into the registry. Extraction comes first, so if the config file is
        /// inside the backup, the values read are the restored ones. Nothing happens when no backup
        /// exists.
        /// </summary>
        void Restore()
        {
            if (File.Exists(backupZipFile))
            {
                //Restore files;
                LogHelper.LogMsg(string.Format("Restore files to {0} from {1}", ACLMConstants.CPSSHomeConstant, backupZipFile));
                ZipHelper.ExtractZip(backupZipFile, ACLMConstants.CPSSHomeConstant);

                //Restore ExclusionList in registry;
                string excString = XmlHelper.GetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "ExclusionList");
                RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMExclusionListConstant, excString);
                LogHelper.LogMsg(string.Format("Restore registry: {0} with {1}", LocalConstants.RegACLMExclusionListConstant, excString));

                //Restore ActiveCheckVersion in registry;
                string actVer = XmlHelper.GetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "ActiveCheck");
                RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMCoreVersionConstant, actVer);
                LogHelper.LogMsg(string.Format("Restore registry: {0} with {1}", LocalConstants.RegACLMCoreVersionConstant, actVer));

                //Restore Object_Version in registry;
                string objVer = XmlHelper.GetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "Object");
                RegistryHelper.WriteReg("MellaDor\\CPSS\\ActiveCheck", LocalConstants.RegACLMObjectVersionConstant, objVer);
                LogHelper.LogMsg(string.Format("Restore registry: {0} with {1}", LocalConstants.RegACLMObjectVersionConstant, objVer));

                //Restore HPAsset Version in registry;
                string assVer = XmlHelper.GetValue(ACLMConstants.ACLMConfigFileConstant, "VersionInfo", "HPAsset");
                RegistryHelper.WriteReg("MellaDor\\CPSS\\HPAsset", LocalConstants.RegHpAssetVersionConstant, assVer);
                LogHelper.LogMsg(string.Format("Restore registry: {0} with {1}", LocalConstants.RegHpAssetVersionConstant, assVer));       
            }
        }

        /// <summary>
        /// Turns a percentage within the current entry into an overall value: currentProgress plus
        /// the percentage scaled by currentWeight, capped at 100. For example, progress 40, weight
        /// 20 and 50 percent give 40 + 50*20/100 = 50; integer division truncates, so 99*33/100
        /// gives 32.
        /// </summary>
        private void ReportProgressChanged(string details, int progressPercentage)
        {
            int report = this.currentProgress + progressPercentage * this.currentWeight / completed;
            if (report > completed)
            {
                report = completed;
            }
            ACLMProgressChangedEventArgs progressArg = new ACLMProgressChangedEventArgs(details, report, null);
            // App, Aclm and HPAsset go to the app event and Object goes to the object event; any
            // other category reports nothing.
            switch (category)
            {
                case UpdateCategory.App:
                case UpdateCategory.Aclm:
                case UpdateCategory.HPAsset:
                    this.updateManager.OnUpdateAppProgressChanged(progressArg);
                    break;
                case UpdateCategory.Object:
                    this.updateManager.OnUpdateObjProgressChanged(progressArg);
                    break;
            }
        }

        private void ReportCompleted(ref Exception error)
        {
            // Passes on the captured error and the current cancel state; only the Object and App
            // categories raise an event.
            ACLMCompletedEventArgs argument = new ACLMCompletedEventArgs(error, Cancelled, null);
            switch (category)
            {
                case UpdateCategory.Object:
                    this.updateManager.OnUpdateObjCompleted(argument);
                    break;
                case UpdateCategory.App:
                    this.updateManager.OnUpdateAppCompleted(argument);
                    break;
            }
        }
        #endregion
    }
}
