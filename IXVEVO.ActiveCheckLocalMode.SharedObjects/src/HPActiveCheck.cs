/*
 * Reads the master configuration XML into an ActiveCheckDetection object graph, checks that every
 * required element and attribute is present and well formed, and then fills in %name% placeholders
 * from values read out of the registry. ParseMasterConfiguration loads the client file named by
 * the caller, or the embedded Master resource if that file is missing or cannot be loaded. It then
 * walks the tree top-down, handing each ActiveCheckCycle, Update and HPAssetRun node to its own
 * private parser, which builds the matching object. Any rule the XML breaks stops the whole parse
 * with a BadMasterConfigurationException; the exception carries a reason code and an XPath-like
 * location built by getXPath. Substitution runs only after the whole tree and the
 * RegistryVariables table are built, and HPAssetRun relies on this, because its setters only mark
 * which paths still contain a '%'.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

using IXVEVO.ActiveCheckLocalMode.Ccl;
using IXVEVO.ActiveCheckLocalMode.ServiceFacade;


namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    #region Constants
    /// <summary>
    /// The class contains the xml fields which is used in the
    /// XML parser.
    /// </summary>
    public class MasterConstants
    {
        #region Const Values Related to MasterConfiguration
        /// <summary>
        /// ActiveCheckDetection constant
        /// </summary>
        public const string ActiveCheckDetectionConstent = "ActiveCheckDetection";
        /// <summary>
        /// ServerName constant
        /// </summary>
        public const string ServerNameConstent = "ServerName";
        /// <summary>
        /// /@ServerName constant
        /// </summary>
        public const string SlashAtServerNameConstant = "/@" + MasterConstants.ServerNameConstent;
        /// <summary>
        /// ./ActiveCheckCycle constant
        /// </summary>
        public const string DotSlashACCycleConstant = "./ActiveCheckCycle";
        /// <summary>
        /// Name constant
        /// </summary>
        public const string NameConstant = "Name";
        /// <summary>
        /// Enabled constant
        /// </summary>
        public const string EnabledConstant = "Enabled";
        /// <summary>
        /// Description constant
        /// </summary>
        public const string DescriptionConstant = "Description";
        /// <summary>
        /// Lite constant
        /// </summary>
        public const string LiteConstant = "Lite";
        /// <summary>
        /// ./Updates constant
        /// </summary>
        public const string DotSlashUpdatesConstant = "./Updates";
        /// <summary>
        /// ./Update constant
        /// </summary>
        public const string DotSlashUpdateConstant = "./Update";
        /// <summary>
        /// Append constant
        /// </summary>
        public const string AppendConstant = "Append";
        /// <summary>
        /// LocationType constant
        /// </summary>
        public const string LocationTypeConstant = "LocationType";
        /// <summary>
        /// ServerLocation constant
        /// </summary>
        public const string ServerLocationConstant = "ServerLocation";
        /// <summary>
        /// ./HPAssetRun constant
        /// </summary>
        public const string DotSlashHPAssetRunConstant = "./HPAssetRun";
        /// <summary>
        /// ./HPDObjectRun constant
        /// </summary>
        public const string DotSlashHPDObjectRunConstant = "./HPDObjectRun";
        /// <summary>
        /// ./InputIssuelistFile constant
        /// </summary>
        public const string DotSlashInputIssuelistFileConstant = "./InputIssueListFile";
        /// <summary>
        /// ./ResultIssueResultFile constant
        /// </summary>
        public const string DotSlashResultIssueResultFileConstant = "./ResultIssueResultFile";
        /// <summary>
        /// Destination constant
        /// </summary>
        public const string DestinationConstant = "Destination";
        /// <summary>
        /// RequireExtract constant
        /// </summary>
        public const string RequireExtractConstant = "RequireExtract";
        /// <summary>
        /// FailOver constant
        /// </summary>
        public const string FailOverConstant = "FailOver";
        /// <summary>
        /// FailOverUri constant
        /// </summary>
        public const string FailOverUriConstant = "FailOverUri";
        /// <summary>
        /// Type constant
        /// </summary>
        public const string TypeConstant = "Type";
        /// <summary>
        /// ./InputINIFile constant
        /// </summary>
        public const string DotSlashInputINIFileConstant = "./InputINIFile";
        /// <summary>
        /// ./ResultFile constant
        /// </summary>
        public const string DotSlashResultFileConstant = "./ResultFile";
        /// <summary>
        /// Create constant
        /// </summary>
        public const string CreateConstant = "Create";
        /// <summary>
        /// ./RegistryVariables constant
        /// </summary>
        public const string DotSlashRegistryVariablesConstant = "./RegistryVariables";
        #endregion
    }
    #endregion

    #region Parsers
    /// <summary>
    /// Provides an active check configuration file parser
    /// </summary>
    public static class ActiveCheckParser
    {

        /// <summary>
        /// parse the input xml file's content via some rules for MC.
        /// The rules are the function description.
        /// </summary>
        /// <param name="xmlFilePath">xml file path</param>
        /// <returns>a ActiveCheckDetection Object which is a mapping class for the config.xml file</returns>
        /// <exception cref="BadMasterConfigurationException">BadMasterConfigurationException</exception>
        /// <exception cref="Exception">Exception</exception>
        /// <exception cref="ArgumentOutOfRangeException">Only ftp, http, and https are supported!</exception>
        public static ActiveCheckDetection ParseMasterConfiguration(string xmlFilePath)
        {

            LogHelper.LogMsg(string.Format("[ Starting] Parsing master configuration file : {0}. ", xmlFilePath));
            // XmlDocument is reused for both the client file and the embedded fallback. LoadXml
            // replaces whatever a failed Load may have left behind.
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities that the
            // file refers to. Loading then depends only on the file's own text.
            doc.XmlResolver = null;
            ActiveCheckDetection acDetection = new ActiveCheckDetection();
            XmlElement acDetectionNode;
            XmlAttribute serverNameAtNode;
            // Records whether the client file loaded. It is the only thing that decides whether
            // the embedded copy is used below.
            bool initialized = false;

            #region Load master.config file
            try
            {
                // An empty path and a path to a file that does not exist are handled the same way:
                // nothing is loaded, nothing is thrown, and the fallback takes over.
                if (!string.IsNullOrEmpty(xmlFilePath) && System.IO.File.Exists(xmlFilePath))
                {
                    doc.Load(xmlFilePath);
                    initialized = true;
                }
                else
                {
                    LogHelper.LogMsg(string.Format("[ Watching]  parsing client master configuration file : {0} not exists.", xmlFilePath));
                }
            }
            catch (Exception)
            {
                // Every load error, such as malformed XML or an unreadable file, is caught and
                // only logged here. A broken client file therefore never aborts parsing on its
                // own; the embedded copy is tried next.
                LogHelper.LogMsg(string.Format("[ Watching]  parsing client master configuration file : {0} invalid, now to use default master.config.", xmlFilePath));
            }

            //Use the internal configuration if the client configuration does not exists or is invalid
            if (!initialized)
            {
                // Only a failure of the embedded copy is fatal. It is wrapped as
                // BadMasterConfigurationFile, and the original exception's message takes the place
                // of the XPath text.
                try
                {
                    doc.LoadXml(Properties.Resources.Master);
                }
                catch (Exception ex)
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.BadMasterConfigurationFile,
                        ex.Message);
                }
            }
            #endregion


            // The root element's name must match exactly, with case counted, because XML names are
            // case-sensitive. Any other root goes straight to the InvalidRoot throw at the end.
            acDetectionNode = doc.DocumentElement;
            if (acDetectionNode.Name == MasterConstants.ActiveCheckDetectionConstent)
            {
                #region /ActiveCheckDetection/@ServerName, RegistryVariables and Updates
                //Get ServerName
                serverNameAtNode = acDetectionNode.Attributes[MasterConstants.ServerNameConstent];
                // ServerName is required, and a value of only whitespace counts as missing. The
                // Uri constructor throws UriFormatException for relative or malformed text. That
                // exception is not caught here, so it reaches the caller as is.
                if (serverNameAtNode != null && !string.IsNullOrEmpty(serverNameAtNode.Value.Trim()))
                {
                    Uri uri = new Uri(serverNameAtNode.Value.Trim());
                    if (Uri.UriSchemeFtp == uri.Scheme ||
                        Uri.UriSchemeHttp == uri.Scheme ||
                        Uri.UriSchemeHttps == uri.Scheme)
                    {
                        // The stored value is the trimmed original text, not the normalized form
                        // that Uri produced.
                        acDetection.ServerName = serverNameAtNode.Value.Trim();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(MasterConstants.ServerNameConstent, "Only ftp, http, and https are supported!");
                    }
                }
                else
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingServerName,
                        getXPath(acDetectionNode, MasterConstants.SlashAtServerNameConstant));
                }

                //Get General Updates Collection
                XmlNodeList generalUpdateNode = acDetectionNode.SelectNodes(MasterConstants.DotSlashUpdatesConstant);
                // Zero or one top-level Updates element is allowed. If there is none,
                // GeneralUpdates stays empty.
                if (generalUpdateNode.Count > 1)
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MoreThanOneUpdatesNode,
                        getXPath(acDetectionNode, MasterConstants.DotSlashUpdatesConstant));
                }
                if (generalUpdateNode.Count == 1)
                {
                    // Each Update child goes through ParseUpdateNode, which throws on its first
                    // bad attribute. One invalid Update therefore fails the whole configuration.
                    XmlNodeList updateNodeList = generalUpdateNode[0].SelectNodes(MasterConstants.DotSlashUpdateConstant);
                    if (updateNodeList.Count > 0)
                    {
                        foreach (XmlNode updateNode in updateNodeList)
                        {
                            acDetection.GeneralUpdates.Add(ParseUpdateNode(updateNode));
                        }
                    }
                }

                //Get ActiveCheckCycle Collection
                XmlNodeList acCycleNodes = acDetectionNode.SelectNodes(MasterConstants.DotSlashACCycleConstant);
                // At least one ActiveCheckCycle must be present. This check counts every cycle,
                // disabled ones included.
                if (acCycleNodes.Count < 1)
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidActiveCheckCycle,
                        getXPath(acDetectionNode, MasterConstants.DotSlashACCycleConstant.Substring(1)));
                }
                foreach (XmlNode acCycleNode in acCycleNodes)
                {
                    // The cycle is fully parsed and validated before Enabled is looked at. A
                    // disabled cycle with bad content still throws. A file in which every cycle is
                    // disabled parses without error but leaves the collection empty.
                    ActiveCheckCycle cycle = ParseActiveCheckCycleNode(acCycleNode);
                    if (cycle.Enabled)  // Populate only enabled ActiveCheckCycle's
                    {
                        acDetection.ActiveCheckCycleCollection.Add(cycle);
                    }
                }

                //RegistryVariables Node
                XmlNodeList registryVariablesList = acDetectionNode.SelectNodes(MasterConstants.DotSlashRegistryVariablesConstant);
                // Exactly one RegistryVariables element is required. Zero and two both raise the
                // same reason code.
                if (registryVariablesList.Count != 1)
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrMoreThanOneRegistryVariables,
                        getXPath(acDetectionNode, MasterConstants.DotSlashRegistryVariablesConstant.Substring(1)));
                }
                // "*" selects child elements only, so comments and text between them are skipped.
                // The element's name becomes the dictionary key, and its trimmed inner text is the
                // argument passed to RegistryHelper.ReadReg.
                foreach (XmlNode variableNode in registryVariablesList[0].SelectNodes("*"))
                {
                    string regVal = RegistryHelper.ReadReg(variableNode.InnerText.Trim());
                    //Lang variable shouldn't be empty in Active Check
                    if (string.Compare(variableNode.Name, "Lang", true) == 0 && string.IsNullOrEmpty(regVal))
                    {
                        // CultureInfo.ToString returns the culture name, for example "en-US". For
                        // the invariant culture this is an empty string.
                        regVal = System.Globalization.CultureInfo.CurrentCulture.ToString();
                    }
                    // The key keeps the element's casing exactly as written. The %name% lookups
                    // that the shown ApplyVariables methods build come from these keys, and those
                    // lookups are case-sensitive.
                    acDetection.RegistryVariables.Add(variableNode.Name, regVal);
                }
                // This is called only after every registry value has been collected, because the
                // ApplyVariables methods shown below take their replacements from such a
                // dictionary. Calling it earlier would leave %name% tokens in place.
                acDetection.ApplyVariables();
                #endregion
            }
            else
            {
                // getXPath on a root with another name returns just that name, because its parent
                // is the XmlDocument. For example, a root named Config yields "Config".
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.InvalidRoot,
                    getXPath(acDetectionNode));
            }


            LogHelper.LogMsg(string.Format("[Completed] Parsing master configuration file : {0}. ", xmlFilePath));
            return acDetection;
        }

        /// <summary>
        /// Parse Single ActiveCheckCycle node
        /// </summary>
        /// <param name="acCycleNode">acCycleNode</param>
        /// <returns>An ActiveCheckCycle instance</returns>
        /// <exception cref="BadMasterConfigurationException">missingNodeName-missingNodeName; Reason-BadMasterConfigurationReason</exception>
        private static ActiveCheckCycle ParseActiveCheckCycleNode(XmlNode acCycleNode)
        {
            // One XmlAttribute variable is reused for every attribute. Each block resets it to
            // null before looking up its own attribute.
            XmlAttribute tmpNode = null;
            ActiveCheckCycle item = new ActiveCheckCycle();

            #region /ActiveCheckDetection/ActiveCheckCycle/@Name
            // Name is required, and a value of only whitespace counts as missing. For example, a
            // missing Name on a cycle reports "/ActiveCheckDetection/ActiveCheckCycle[@Name]".
            tmpNode = acCycleNode.Attributes[MasterConstants.NameConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                item.Name = tmpNode.Value.Trim();
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidCycleName,
                    getXPath(acCycleNode, "[@" + MasterConstants.NameConstant + "]"));
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/@Description
            tmpNode = null;
            // Description is optional and can be empty. If it is absent, the empty default from
            // ActiveCheckCycle is kept.
            tmpNode = acCycleNode.Attributes[MasterConstants.DescriptionConstant];
            if (tmpNode != null)
            {
                item.Description = tmpNode.Value.Trim();
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/@Enabled
            tmpNode = null;
            // Enabled is optional and defaults to true. If it is present, it must be a value
            // bool.Parse accepts, which means "true" or "false" in any letter case. "1", "yes" and
            // a blank value all raise InvalidCycleEnabled.
            tmpNode = acCycleNode.Attributes[MasterConstants.EnabledConstant];
            if (tmpNode != null)
            {
                if (!string.IsNullOrEmpty(tmpNode.Value.Trim()))
                {
                    try
                    {
                        item.Enabled = bool.Parse(tmpNode.Value.Trim());
                    }
                    catch
                    {
                        throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidCycleEnabled,
                        getXPath(acCycleNode, "[@" + MasterConstants.EnabledConstant + "]"));
                    }
                }
                else
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidCycleEnabled,
                        getXPath(acCycleNode, "[@" + MasterConstants.EnabledConstant + "]"));
                }
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/Updates
            // The same rule as the top-level Updates applies here. These entries go into the
            // cycle's own Updates collection, kept apart from GeneralUpdates.
            XmlNodeList generalUpdateNode = acCycleNode.SelectNodes(MasterConstants.DotSlashUpdatesConstant);
            if (generalUpdateNode.Count > 1)
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MoreThanOneUpdatesNode,
                    getXPath(acCycleNode, MasterConstants.DotSlashUpdatesConstant));
            }
            if (generalUpdateNode.Count == 1)
            {
                XmlNodeList updateNodeList = generalUpdateNode[0].SelectNodes(MasterConstants.DotSlashUpdateConstant);
                if (updateNodeList.Count > 0)
                {
                    foreach (XmlNode updateNode in updateNodeList)
                    {
                        item.Updates.Add(ParseUpdateNode(updateNode));
                    }
                }
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/HPAssetRun
            // Every cycle needs at least one HPAssetRun, and each one is parsed in document order.
            // The first invalid run aborts the parse.
            XmlNodeList hpAssetRunNodes = acCycleNode.SelectNodes(MasterConstants.DotSlashHPAssetRunConstant);
            if (hpAssetRunNodes.Count < 1)
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingHPAssetRun,
                    getXPath(acCycleNode, MasterConstants.DotSlashHPAssetRunConstant.Substring(1)));
            }
            foreach (XmlNode hpAssetRunNode in hpAssetRunNodes)
            {
                item.HPAssetRunCollection.Add(ParseHPAssetRunNode(hpAssetRunNode));
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/HPDObjectRun
            // HPDObjectRun is optional, with at most one per cycle. When it is absent, the cycle's
            // HPDObjectRun stays null, and ActiveCheckCycle.ApplyVariables checks for that case.
            XmlNodeList hpdobjectRunList = acCycleNode.SelectNodes(MasterConstants.DotSlashHPDObjectRunConstant);
            if (hpdobjectRunList.Count > 1)
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MoreThanOneHPDObjectRun,
                    getXPath(acCycleNode, MasterConstants.DotSlashHPDObjectRunConstant.Substring(1)));
            }
            if (hpdobjectRunList.Count == 1)
            {
                // The object is created before its attributes are read. Description, Append and
                // Enabled are all optional, and only the ones that are present are assigned.
                item.HPDObjectRun = new HPDObjectRun();
                tmpNode = null;
                tmpNode = hpdobjectRunList[0].Attributes[MasterConstants.DescriptionConstant];
                if (tmpNode != null)
                {
                    item.HPDObjectRun.Description = tmpNode.Value.Trim();
                }

                tmpNode = null;
                // If Append is present it must parse as a boolean. A blank value is an error here,
                // not treated as absent.
                tmpNode = hpdobjectRunList[0].Attributes[MasterConstants.AppendConstant];
                if (tmpNode != null)
                {
                    if (!string.IsNullOrEmpty(tmpNode.Value.Trim()))
                    {
                        try
                        {
                            item.HPDObjectRun.Append = bool.Parse(tmpNode.Value.Trim());
                        }
                        catch
                        {
                            throw new BadMasterConfigurationException(
                                BadMasterConfigurationException.BadMasterConfigurationReason.InvalidHPDObjectRunAppend,
                                getXPath(hpdobjectRunList[0], "[@" + MasterConstants.AppendConstant + "]"));
                        }
                    }
                    else
                    {
                        throw new BadMasterConfigurationException(
                            BadMasterConfigurationException.BadMasterConfigurationReason.InvalidHPDObjectRunAppend,
                            getXPath(hpdobjectRunList[0], "[@" + MasterConstants.AppendConstant + "]"));
                    }
                }
                tmpNode = null;
                // Enabled follows the same rule as Append: an absent attribute is skipped, and a
                // present but blank or non-boolean value throws.
                tmpNode = hpdobjectRunList[0].Attributes[MasterConstants.EnabledConstant];
                if (tmpNode != null)
                {
                    if (!string.IsNullOrEmpty(tmpNode.Value.Trim()))
                    {
                        try
                        {
                            item.HPDObjectRun.Enabled = bool.Parse(tmpNode.Value.Trim());
                        }
                        catch
                        {
                            throw new BadMasterConfigurationException(
                                BadMasterConfigurationException.BadMasterConfigurationReason.InvalidHPDObjectRunEnabled,
                                getXPath(hpdobjectRunList[0], "[@" + MasterConstants.EnabledConstant + "]"));
                        }
                    }
                    else
                    {
                        throw new BadMasterConfigurationException(
                            BadMasterConfigurationException.BadMasterConfigurationReason.InvalidHPDObjectRunEnabled,
                            getXPath(hpdobjectRunList[0], "[@" + MasterConstants.EnabledConstant + "]"));
                    }
                }

                // Exactly one child element named InputIssueListFile, with that exact casing, is
                // required. The query is a relative XPath, so only direct children count.
                XmlNodeList inputIssuelistFileList = hpdobjectRunList[0].SelectNodes(MasterConstants.DotSlashInputIssuelistFileConstant);
                if (inputIssuelistFileList.Count != 1)
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrMoreThanOneInputIssuelistFile,
                        getXPath(hpdobjectRunList[0], MasterConstants.DotSlashInputIssuelistFileConstant.Substring(1)));
                }
                // InnerText is stored without trimming. Leading or trailing whitespace from the
                // XML stays in the path.
                item.HPDObjectRun.InputIssueListFile = inputIssuelistFileList[0].InnerText;
                // Exactly one ResultIssueResultFile child is required. Its text is also stored
                // untrimmed.
                XmlNodeList resultIssueResultFileList = hpdobjectRunList[0].SelectNodes(MasterConstants.DotSlashResultIssueResultFileConstant);
                if (resultIssueResultFileList.Count != 1)
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrMoreThanOneResultIssueResultFile,
                        getXPath(hpdobjectRunList[0], MasterConstants.DotSlashResultIssueResultFileConstant.Substring(1)));
                }
                item.HPDObjectRun.ResultIssueResultFile = resultIssueResultFileList[0].InnerText;
            }
            #endregion

            return item;
        }

        /// <summary>
        /// Parse Single Update node
        /// </summary>
        /// <param name="updateNode">update Xml Node</param>
        /// <returns>UpdateEntity instance</returns>
        /// <exception cref="BadMasterConfigurationException"></exception>
        private static UpdateEntity ParseUpdateNode(XmlNode updateNode)
        {
            // A new UpdateEntity starts with Text location type, empty strings, RequireExtract
            // true and FailOver false. Name, LocationType, ServerLocation, Destination and
            // RequireExtract are required. FailOver and FailOverUri may be left out.
            UpdateEntity entity = new UpdateEntity();
            XmlAttribute tmpNode = null;
            #region /ActiveCheckDetection/Updates/Update/@Name
            // A missing Name, or one of only whitespace, raises MissingOrInvalidUpdateName. For
            // the second Update under a cycle's Updates, the location reads
            // "/ActiveCheckDetection/ActiveCheckCycle/Updates/Update[2][@Name]".
            tmpNode = updateNode.Attributes[MasterConstants.NameConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.Name = tmpNode.Value.Trim();
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateName,
                        getXPath(updateNode, "[@" + MasterConstants.NameConstant + "]"));
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateName,
                    getXPath(updateNode, "[@" + MasterConstants.NameConstant + "]"));
            }
            #endregion

            #region /ActiveCheckDetection/Updates/Update/@LocationType
            tmpNode = null;
            // LocationType is required and is turned into the enum by ParseLocationType.
            // Enum.Parse matches names with case counted here. Any ArgumentException it raises is
            // reported as MissingOrInvalidUpdateLocationType.
            tmpNode = updateNode.Attributes[MasterConstants.LocationTypeConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.ParseLocationType(tmpNode.Value.Trim());
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateLocationType,
                        getXPath(updateNode, "[@" + MasterConstants.LocationTypeConstant + "]"));
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateLocationType,
                    getXPath(updateNode, "[@" + MasterConstants.LocationTypeConstant + "]"));
            }
            #endregion

            #region /ActiveCheckDetection/Updates/Update/@ServerLocation
            tmpNode = null;
            // ServerLocation is required and stored trimmed. Any %name% tokens in it are replaced
            // later, but only when LocationType is Variable.
            tmpNode = updateNode.Attributes[MasterConstants.ServerLocationConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.ServerLocation = tmpNode.Value.Trim();
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateServerLocation,
                        getXPath(updateNode, "[@" + MasterConstants.ServerLocationConstant + "]"));
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateServerLocation,
                    getXPath(updateNode, "[@" + MasterConstants.ServerLocationConstant + "]"));
            }
            #endregion

            #region /ActiveCheckDetection/Updates/Update/@Destination
            tmpNode = null;
            // Destination is required on the same terms as ServerLocation. It is also substituted
            // only for entries whose LocationType is Variable.
            tmpNode = updateNode.Attributes[MasterConstants.DestinationConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.Destination = tmpNode.Value.Trim();
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateDestination,
                        getXPath(updateNode, "[@" + MasterConstants.DestinationConstant + "]"));
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateDestination,
                    getXPath(updateNode, "[@" + MasterConstants.DestinationConstant + "]"));
            }
            #endregion

            #region /ActiveCheckDetection/Updates/Update/@FailOver
            tmpNode = null;
            // FailOver is optional, and leaving it out keeps false. A present value that
            // bool.Parse rejects raises InvalidUpdateFailOver.
            tmpNode = updateNode.Attributes[MasterConstants.FailOverConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.FailOver = bool.Parse(tmpNode.Value.Trim());
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidUpdateFailOver,
                        getXPath(updateNode, "[@" + MasterConstants.FailOverConstant + "]"));
                }
            }
            #endregion

            #region /ActiveCheckDetection/Updates/Update/@FailOverUri
            tmpNode = null;
            // FailOverUri is optional. Even if it is given, its %name% tokens are replaced only
            // when FailOver is true and LocationType is Variable.
            tmpNode = updateNode.Attributes[MasterConstants.FailOverUriConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.FailOverUri = tmpNode.Value.Trim();
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidUpdateFailOver,
                        getXPath(updateNode, "[@" + MasterConstants.FailOverConstant + "]"));
                }
            }
            #endregion

            #region /ActiveCheckDetection/Updates/Update/@RequireExtract
            tmpNode = null;
            // RequireExtract is required here, even though UpdateEntity defaults it to true. A
            // missing, blank or non-boolean value raises MissingOrInvalidUpdateRequireExtract.
            tmpNode = updateNode.Attributes[MasterConstants.RequireExtractConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    entity.RequireExtract = bool.Parse(tmpNode.Value.Trim());
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateRequireExtract,
                        getXPath(updateNode, "[@" + MasterConstants.RequireExtractConstant + "]"));
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidUpdateRequireExtract,
                    getXPath(updateNode, "[@" + MasterConstants.RequireExtractConstant + "]"));
            }
            #endregion

            return entity;
        }

        /// <summary>
        /// Parse HPAssetRun node
        /// </summary>
        /// <param name="hpAssetRunNode">an XmlNode object</param>
        /// <returns> a HPAssetRun object</returns>
        /// <exception cref="BadMasterConfigurationException">BadMasterConfigurationException</exception>
        /// <exception cref="ArgumentOutOfRangeException">Parameter -Type</exception> 
        private static HPAssetRun ParseHPAssetRunNode(XmlNode hpAssetRunNode)
        {
            HPAssetRun hpAssetRun = new HPAssetRun();
            // Type is required. A missing or blank Type raises BadMasterConfigurationException,
            // but a value that ParseType rejects raises ArgumentOutOfRangeException with parameter
            // name "Type". Callers must therefore handle both exception types.
            XmlAttribute tmpNode = hpAssetRunNode.Attributes[MasterConstants.TypeConstant];
            #region /ActiveCheckDetection/ActiveCheckCycle/HPAssetRun/@Type
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    hpAssetRun.ParseType(tmpNode.Value.Trim());
                }
                catch
                {
                    throw new ArgumentOutOfRangeException(MasterConstants.TypeConstant, "Type can only be 'Standard' or 'AddData'!");
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrInvalidType,
                    getXPath(hpAssetRunNode, "[@" + MasterConstants.TypeConstant + "]"));

            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/HPAssetRun/@Description
            tmpNode = null;
            // Description is optional. A blank value is ignored and leaves the field null, not an
            // empty string.
            tmpNode = hpAssetRunNode.Attributes[MasterConstants.DescriptionConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                hpAssetRun.Description = tmpNode.Value.Trim();
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/HPAssetRun/@Lite
            tmpNode = null;
            // Lite is optional and defaults to true. Unlike the cycle's Enabled, a blank value
            // here is treated as absent and is not an error.
            tmpNode = hpAssetRunNode.Attributes[MasterConstants.LiteConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    hpAssetRun.Lite = bool.Parse(tmpNode.Value.Trim());
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidHPAssetRunLite,
                        getXPath(hpAssetRunNode, "[@" + MasterConstants.LiteConstant + "]"));
                }
            }
            #endregion

            #region /ActiveCheckDetection/ActiveCheckCycle/HPAssetRun/@Enabled
            tmpNode = null;
            // Enabled is optional with a default of true. A blank value is skipped, and only a
            // non-empty value that is not a boolean throws.
            tmpNode = hpAssetRunNode.Attributes[MasterConstants.EnabledConstant];
            if (tmpNode != null && !string.IsNullOrEmpty(tmpNode.Value.Trim()))
            {
                try
                {
                    hpAssetRun.Enabled = bool.Parse(tmpNode.Value.Trim());
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidHPAssetRunEnabled,
                        getXPath(hpAssetRunNode, "[@" + MasterConstants.EnabledConstant + "]"));
                }
            }
            #endregion

            // Exactly one InputINIFile child is required. The trimmed text goes through the
            // InputINIFile setter, which flags the run for substitution when the path contains
            // '%'.
            XmlNodeList inputINIFileList = hpAssetRunNode.SelectNodes(MasterConstants.DotSlashInputINIFileConstant);
            if (inputINIFileList.Count != 1)
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrMoreThanOneInputINIFile,
                    getXPath(hpAssetRunNode, MasterConstants.DotSlashInputINIFileConstant.Substring(1)));
            }
            hpAssetRun.InputINIFile = inputINIFileList[0].InnerText.Trim();

            // Exactly one ResultFile child is required. Its Create attribute, checked next,
            // decides whether the text inside is used.
            XmlNodeList resultFileList = hpAssetRunNode.SelectNodes(MasterConstants.DotSlashResultFileConstant);
            if (resultFileList.Count != 1)
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrMoreThanOneResultFile,
                    getXPath(hpAssetRunNode, MasterConstants.DotSlashResultFileConstant.Substring(1)));
            }
            XmlAttribute createNode = resultFileList[0].Attributes[MasterConstants.CreateConstant];
            // Create is required and must be a boolean. A missing, blank or invalid value all
            // raise InvalidResultFileCreate, reported at the ResultFile element's path.
            if (createNode != null && !string.IsNullOrEmpty(createNode.Value.Trim()))
            {
                try
                {
                    hpAssetRun.ResultFileCreated = bool.Parse(createNode.Value.Trim());
                }
                catch
                {
                    throw new BadMasterConfigurationException(
                        BadMasterConfigurationException.BadMasterConfigurationReason.InvalidResultFileCreate,
                        getXPath(resultFileList[0], "[@" + MasterConstants.CreateConstant + "]"));
                }
            }
            else
            {
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.InvalidResultFileCreate,
                    getXPath(resultFileList[0], "[@" + MasterConstants.CreateConstant + "]"));
            }
            // Create="true" with text "out.xml" stores "out.xml". Create="false" stores an empty
            // string whether or not text is present. Create="true" with empty text throws. The
            // empty string set here holds no '%', so it never marks the run for substitution.
            if (!string.IsNullOrEmpty(resultFileList[0].InnerText))
            {
                if (hpAssetRun.ResultFileCreated)
                {
                    hpAssetRun.ResultFile = resultFileList[0].InnerText.Trim();
                }
                else
                {
                    hpAssetRun.ResultFile = string.Empty;
                }
            }
            else if (!hpAssetRun.ResultFileCreated)
            {
                hpAssetRun.ResultFile = string.Empty;
            }
            else
            {
                // Reuses the MissingOrMoreThanOneResultFile reason, so an empty ResultFile with
                // Create="true" reports the same reason as a missing or duplicated ResultFile
                // element.
                throw new BadMasterConfigurationException(
                    BadMasterConfigurationException.BadMasterConfigurationReason.MissingOrMoreThanOneResultFile,
                    getXPath(hpAssetRunNode, MasterConstants.DotSlashResultFileConstant.Substring(1)));
            }

            return hpAssetRun;
        }

        /// <summary>
        /// Get XPath for parsing exception message.
        /// </summary>
        /// <param name="tmpNode">temp xml node.</param>
        /// <returns>the fully qualified xml path.</returns>
        /// <exception cref="XmlException">for some exceptions.</exception>
        private static string getXPath(XmlNode tmpNode)
        {
            // The trace calls wrap the path computation. The method recurses through every
            // ancestor, so each level is traced.
            TraceHelper.TraceMethodEnter(MethodInfo.GetCurrentMethod());
            TraceHelper.TraceMethodParameters(MethodInfo.GetCurrentMethod(), tmpNode);
            string xpath = "";
            int iNodeCount = 0;
            // A node named ActiveCheckDetection always maps to "/ActiveCheckDetection", whatever
            // its real position, and the recursion stops there.
            if (tmpNode.Name == MasterConstants.ActiveCheckDetectionConstent)
            {
                xpath = "/" + MasterConstants.ActiveCheckDetectionConstent;
            }
            else
            {
                try
                {
                    XmlNode parent = tmpNode.ParentNode;
                    // If the parent is the XmlDocument, the node is a root with some other name.
                    // The result is then just its bare name, with no leading slash.
                    if (!(parent is XmlDocument))
                    {
                        if (parent.Name != MasterConstants.ActiveCheckDetectionConstent)
                        {
                            // A 1-based position is added only when the parent has more than one
                            // child with the same name. The loop counts siblings in document order
                            // until it reaches this node, so the second of two HPAssetRun nodes
                            // gets index 2.
                            if (parent.SelectNodes(tmpNode.Name).Count > 1)
                            {
                                foreach (XmlNode tNode in parent.SelectNodes(tmpNode.Name))
                                {
                                    iNodeCount++;
                                    if (tNode.Equals(tmpNode))
                                    {
                                        break;
                                    }
                                }
                            }

                            if (iNodeCount != 0)
                            {
                                // For the second HPAssetRun in a cycle, this gives getXPath(cycle)
                                // + "/HPAssetRun[2]", which is
                                // "/ActiveCheckDetection/ActiveCheckCycle/HPAssetRun[2]".
                                xpath = (getXPath(parent) + "/" + tmpNode.Name + "[" + Convert.ToString(iNodeCount, CultureInfo.InvariantCulture) + "]");
                            }
                            else
                            {
                                xpath = getXPath(parent) + "/" + tmpNode.Name;
                            }
                        }
                        else
                        {
                            // Direct children of the root never get a position index. The third of
                            // three ActiveCheckCycle elements, for example, still reports
                            // "/ActiveCheckDetection/ActiveCheckCycle".
                            xpath = "/" + MasterConstants.ActiveCheckDetectionConstent + "/" + xpath + tmpNode.Name;
                        }
                    }
                    else
                    {
                        xpath = tmpNode.Name;
                    }
                }
                catch (System.Xml.XPath.XPathException)
                {
                    // If SelectNodes rejects the node name as an XPath query, the location falls
                    // back to an empty string. The exception message then has nothing after "at"
                    // except any postfix.
                    xpath = string.Empty;
                }
            }

            TraceHelper.TraceMethodExit(MethodInfo.GetCurrentMethod());
            return xpath;
        }

        /// <summary>
        /// Get XPath with postfix string.
        /// </summary>
        /// <param name="tmpNode">temp xml node.</param>
        /// <param name="postFix">postFix string.</param>
        /// <returns>the fully qualified xml path with postfix string.</returns>
        private static string getXPath(XmlNode tmpNode, string postFix)
        {
            // The postfix is added exactly as given, for example "[@Name]" or "/InputINIFile". The
            // caller supplies any leading slash or brackets.
            return getXPath(tmpNode) + postFix;
        }

    }
    #endregion

    /// <summary>
    /// Holds the settings of one HPAssetRun node. Its two path properties may carry %name% tokens,
    /// and these are replaced once by ApplyVariables after parsing.
    /// </summary>
    public class HPAssetRun
    {
        #region Members
        /// <summary>
        /// Enabled and Lite both default to true. The parser overwrites them only when the XML
        /// gives a non-blank value.
        /// </summary>
        private bool enabled = true;
        private bool lite = true;
        private HPAssetRunTypes type;
        private string inputINIFile;
        private string description;
        private string resultFile;
        /// <summary>
        /// The parser always sets this from the required Create attribute, before ResultFile is
        /// assigned.
        /// </summary>
        private bool resultFileCreated;
        /// <summary>
        /// Set when a path assigned through a setter contains '%'. ApplyVariables does any work
        /// only while this flag is true.
        /// </summary>
        private bool containsVar = false;
        #endregion

        #region Properties
        public HPAssetRunTypes Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public void ParseType(string typeNodeValue)
        {
            // Enum.Parse matches member names with case counted and throws ArgumentException for
            // unknown names. It also accepts numeric strings, even ones that match no defined
            // member.
            type = (HPAssetRunTypes)Enum.Parse(typeof(HPAssetRunTypes), typeNodeValue);
        }

        public string InputINIFile
        {
            get
            {
                return inputINIFile;
            }
            set
            {
                //Called when loading the xml
                inputINIFile = value;
                // A lone '%' is enough to set the flag. Whether a matching %key% exists is checked
                // only when ApplyVariables runs.
                if (value.Contains("%"))
                {
                    containsVar = true;
                }
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public string ResultFile
        {
            get
            {
                return resultFile;
            }
            set
            {
                //Called when loading the xml
                resultFile = value;
                // Assigning ResultFile after ApplyVariables has run sets the flag again, so a
                // later ApplyVariables call would substitute once more.
                if (value.Contains("%"))
                {
                    containsVar = true;
                }
            }
        }

        public bool ResultFileCreated
        {
            get
            {
                return resultFileCreated;
            }
            set
            {
                resultFileCreated = value;
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public bool Lite
        {
            get { return lite; }
            set { lite = value; }
        }
        #endregion

        /// <summary>
        /// Applies the parameters from the VariablesCache to the properties of this class
        /// Made internal since it will only be used from the parser after loading this class
        /// from the xml file where containsVar flag == true
        /// </summary>
        internal void ApplyVariables(Dictionary<string, string> varDic)
        {
            // Each key is tried against both paths, and Replace changes every occurrence. With
            // InputINIFile "%DIR%\scan.ini" and {"DIR": "C:\work"}, the path becomes
            // "C:\work\scan.ini". Tokens with no matching key stay as written.
            if (containsVar)
            {
                foreach (string key in varDic.Keys)
                {
                    if (!String.IsNullOrEmpty(inputINIFile) && inputINIFile.IndexOf("%" + key + "%") >= 0)
                    {
                        inputINIFile = inputINIFile.Replace("%" + key + "%", varDic[key]);
                    }
                    if (!String.IsNullOrEmpty(resultFile) && resultFile.IndexOf("%" + key + "%") >= 0)
                    {
                        resultFile = resultFile.Replace("%" + key + "%", varDic[key]);
                    }
                }
                // Clearing the flag makes any further call do nothing until a setter sees a '%'
                // again, even if a different dictionary is passed.
                containsVar = false;//Was set to true in the InputINIFile or ResultFile setter
            }
        }
    }
}


namespace IXVEVO.ActiveCheckLocalMode.SharedObjects.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        /// <summary>
        /// Created on first use by the ResourceManager getter and cached for later calls.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null unless Culture is set. A null culture makes GetString look up the resource
        /// for the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation on first access. The base name must match the embedded .resources
                // name, or every lookup finds nothing.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.ActiveCheckLocalMode.SharedObjects.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot; ?&gt;
        ///&lt;ActiveCheckDetection ServerName=&quot;http://localhost:8080/MasterServer&quot; &gt;
        ///	&lt;!--The following ActiveCheckDetection can be overrided in ActiveCheckCycle--&gt;
        ///	&lt;!--
        ///	&lt;Updates&gt;
        ///		&lt;Update Name=&quot;masterserver&quot; LocationType=&quot;Variable&quot; ServerLocation=&quot;http://%TSADDR%:%TCPPORT%/MasterServer&quot;
        ///		        Destination=&quot;%EXEDIR%&quot; FailOver=&quot;true&quot; FailOverUri=&quot;http://%PHADDR%:%HTTPPORT%/MasterServer&quot;  RequireExtract=&quot;false&quot; /&gt;
        ///	    &lt;Update Name=&quot;hp_files.zip&quot; [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string Master
        {
            get
            {
                // Returns the embedded master configuration XML, which ParseMasterConfiguration
                // loads with LoadXml when the client file is missing or cannot be loaded.
                return ResourceManager.GetString("Master", resourceCulture);
            }
        }
    }
}

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    #region Exceptions
    /// <summary>
    /// BadMasterConfigurationException exception for the
    /// master.config is not valid.
    /// </summary>
    [Serializable]
    public sealed class BadMasterConfigurationException : Exception
    {
        /// <summary>
        /// Constructor called by the deserialization runtime.
        /// </summary>
        private BadMasterConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Constructor that takes a string however a better constructor should also take an XPATH
        /// </summary>
        /// <param name="message">message</param>
        public BadMasterConfigurationException(string message)
        : base(message)
        {

        }
        /// <summary>
        /// Constructor that takes a string however a better constructor should also take an XPATH
        /// </summary>
        public BadMasterConfigurationException()
        {

        }

        /// <summary>
        /// Constructor that takes a string however a better constructor should also take an XPATH
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="innerException">innerException</param>
        public BadMasterConfigurationException(string message, Exception innerException)
        : base(message, innerException)
        {

        }

        /// <summary>
        /// The BadMasterConfiguration Reasons
        /// </summary>
        public enum BadMasterConfigurationReason
        {
            /// <summary>
            /// None is the enum's zero value, and no throw in the parser uses it.
            /// </summary>
            None,
            BadMasterConfigurationFile,
            InvalidRoot,
            MissingServerName,
            MissingOrInvalidActiveCheckCycle,
            MoreThanOneUpdatesNode,
            MissingOrInvalidLocationType,
            MissingOrInvalidServerLocation,
            MissingHPAssetRun,
            MoreThanOneHPDObjectRun,
            MissingOrMoreThanOneInputIssuelistFile,
            MissingOrMoreThanOneResultIssueResultFile,
            MissingOrInvalidType,
            MissingOrMoreThanOneInputINIFile,
            MissingOrMoreThanOneResultFile,
            MissingOrMoreThanOneRegistryVariables,
            MissingOrInvalidSysId,
            MissingOrInvalidProductLine,
            MissingOrInvalidCycleName,
            InvalidCycleEnabled,
            InvalidHPDObjectRunAppend,
            InvalidHPDObjectRunEnabled,
            MissingOrInvalidUpdateName,
            MissingOrInvalidUpdateLocationType,
            MissingOrInvalidUpdateServerLocation,
            MissingOrInvalidUpdateDestination,
            MissingOrInvalidUpdateRequireExtract,
            InvalidUpdateFailOver,
            InvalidHPAssetRunEnabled,
            InvalidHPAssetRunLite,
            InvalidResultFileCreate,
        }
        /// <summary>
        /// Constructor that takes a BadMasterConfigurationReason and an XPATH
        /// </summary>
        /// <param name="reason">BadMasterConfigurationReason</param>
        /// <param name="xpath">XPATH</param>
        public BadMasterConfigurationException(BadMasterConfigurationReason reason, string xpath)
        : base(String.Format("BadMasterConfiguration: {0} at {1}", reason.ToString(), xpath))
        {
            // The parameter names are read by reflection, so the Data keys are "reason" and
            // "xpath". Renaming these constructor parameters changes the keys that callers use to
            // read Data.
            System.Reflection.ParameterInfo[] pis =
                System.Reflection.MethodBase.GetCurrentMethod().GetParameters();
            // The reason is stored as the enum value, not text. The message passed to the base
            // constructor already holds the text form, for example "BadMasterConfiguration:
            // MissingServerName at /ActiveCheckDetection/@ServerName".
            Data.Add(pis[0].Name, reason);
            Data.Add(pis[1].Name, xpath);
        }
    }
    #endregion
}

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{

    /// <summary>
    /// An ActiveCheckCycle is one of the top level elements in a sequence of updates
    /// and scan steps to be performed during an active check.
    /// </summary>
    public class ActiveCheckCycle
    {
        #region Private
        /// <summary>
        /// The two collections are created with the cycle and never replaced. They have only
        /// getters, so the parser fills them in place.
        /// </summary>
        UpdateCollection updates = new UpdateCollection();
        HPAssetRunCollection hpAssetRunCol = new HPAssetRunCollection();
        /// <summary>
        /// Stays null unless the cycle node has an HPDObjectRun child. Code that reads HPDObjectRun
        /// must allow for null.
        /// </summary>
        HPDObjectRun dobjectRun;
        string cycleName = "";
        /// <summary>
        /// Defaults to true, so a cycle with no Enabled attribute is kept by
        /// ParseMasterConfiguration.
        /// </summary>
        bool enabled = true;
        string description = "";
        #endregion

        #region "Properties"
        /// <summary>
        /// Name as in /ActiveCheckCycle/@Name
        /// </summary>
        public string Name
        {
            get
            {
                return cycleName;
            }
            set
            {
                cycleName = value;
            }
        }

        /// <summary>
        /// Description as in /ActiveCheckCycle/@Description
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Enabled as in /ActiveCheckCycle/@Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        /// <summary>
        /// Updates (matching /ActiveCheckCycle/Updates/Update) collection override the general Updates collection
        /// matching /Updates/Update
        /// </summary>
        public UpdateCollection Updates
        {
            get
            {
                return updates;
            }
        }

        /// <summary>
        /// Collection of HPAssetRun tags (matching /ActiveCheckCycle/HPAssetRun)
        /// </summary>
        public HPAssetRunCollection HPAssetRunCollection
        {
            get
            {
                return hpAssetRunCol;
            }
        }

        /// <summary>
        /// HPDObjectRun node maps to /ActiveCheckCycle/HPDObjectRun in master.config
        /// </summary>
        public HPDObjectRun HPDObjectRun
        {
            get
            {
                return dobjectRun;
            }
            set
            {
                dobjectRun = value;
            }
        }
        #endregion
        /// <summary>
        /// Applies the parameters from the VariablesCache to the HPAssetRun and Updates (updates are overrides)
        /// Made internal since it will only be used from the parser after loading this class
        /// </summary>
        internal void ApplyVariables(Dictionary<string, string> varDic)
        {
            // The same dictionary goes to the cycle's updates, every asset run, and the optional
            // HPDObjectRun. The null check keeps cycles without an HPDObjectRun from failing.
            updates.ApplyVariables(varDic);
            hpAssetRunCol.ApplyVariables(varDic);
            if (dobjectRun != null)
            {
                dobjectRun.ApplyVariables(varDic);
            }
        }
    }
}

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{

    /// <summary>
    /// ActiveCheck Worker users local registry replaceable variables
    /// These variables are replacing corresponding parts of XML nodes content
    /// This table Contains some "expected" variables listed in "Key" property
    /// And "key-value" pairs are filled of Client machine registry
    /// </summary>
    /// <remarks>Ok, actully, the value is not synchronized with registry, but loaded on-demand.
    /// This mean that after Ac config loading, all regsitry values are required to be loaded</remarks>
    public class RegistryVariables : Dictionary<String, String>
    {
    }
}

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{

    /// <summary>
    /// Represents an Update node
    /// </summary>
    public class UpdateEntity
    {
        #region Members
        /// <summary>
        /// Text is the default. ParseUpdateNode always replaces it, because LocationType is
        /// required there.
        /// </summary>
        private LocationTypes type = LocationTypes.Text;
        private string serverLocation = string.Empty;
        private string destination = string.Empty;
        private string name = string.Empty;
        /// <summary>
        /// Defaults to true, but the parser always sets it because RequireExtract is required.
        /// </summary>
        private bool requireExtract = true;
        private bool failOver;
        /// <summary>
        /// Starts empty, so an Update without FailOverUri leaves it as an empty string, never null.
        /// </summary>
        private string failOverUri = string.Empty;
        #endregion

        #region Properties
        public LocationTypes LocationType
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public void ParseLocationType(string typeNodeValue)
        {
            // Same rules as HPAssetRun.ParseType: names are matched with case counted, and unknown
            // names throw ArgumentException, which ParseUpdateNode maps to
            // MissingOrInvalidUpdateLocationType.
            type = (LocationTypes)Enum.Parse(typeof(LocationTypes), typeNodeValue);
        }

        public string ServerLocation
        {
            get
            {
                return serverLocation;
            }
            set
            {
                serverLocation = value;
            }
        }

        public string Destination
        {
            get
            {
                return destination;
            }
            set
            {
                destination = value;
            }
        }

        public bool RequireExtract
        {
            get
            {
                return requireExtract;
            }
            set
            {
                requireExtract = value;
            }
        }

        public bool FailOver
        {
            get
            {
                return failOver;
            }
            set
            {
                failOver = value;
            }

        }

        public string FailOverUri
        {
            get
            {
                return failOverUri;
            }
            set
            {
                failOverUri = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        #endregion

        /// <summary>
        /// Applies the parameters from the VariablesCache to the properties of this class
        /// Made internal since it will only be used from the parser after loading this class
        /// </summary>
        internal void ApplyVariables(Dictionary<string, string> varDic)
        {
            if (this.LocationType == LocationTypes.Variable)
            {
                foreach (string key in varDic.Keys)
                {
                    if (destination.IndexOf("%" + key + "%") >= 0)
                    {
                        destination = destination.Replace("%" + key + "%", varDic[key]);
                    }
                    if (serverLocation.IndexOf("%" + key + "%") >= 0)
                    {
                        serverLocation = serverLocation.Replace("%" + key + "%", varDic[key]);
                    }
                    // FailOverUri changes only when FailOver is true. With FailOver false, its
                    // tokens stay even for Variable entries.
                    if (failOver && failOverUri.IndexOf("%" + key + "%") >= 0)
                    {
                        failOverUri = failOverUri.Replace("%" + key + "%", varDic[key]);
                    }
                }
            }
        }
    }
}

namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{

    /// <summary>
    /// Represents a collection of HPAssetRun nodes
    /// </summary>
    public class HPAssetRunCollection : List<HPAssetRun>
    {
        /// <summary>
        /// Applies the parameters from the VariablesCache to the HPAssetRuns in this Collection
        /// Made internal since it will only be used from the parser after loading this class
        /// </summary>
        internal void ApplyVariables(Dictionary<string, string> varDic)
        {
            // Runs ApplyVariables on each run in list order. Each run uses its own containsVar
            // flag, so runs without '%' in their paths are left as they are.
            foreach (HPAssetRun run in this)
            {
                run.ApplyVariables(varDic);
            }
        }
    }
}
