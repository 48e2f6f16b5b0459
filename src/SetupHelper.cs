using System;
using System.Xml;
using System.Diagnostics;

namespace DRAVEVIO.DTM500.Library
{
   #region Constants
   /// <summary>
   /// Defines all the constants used  in the project
   /// </summary>
   internal sealed class Constants
   {
      /// <summary>InstallShiled registry path where the installed location is stored</summary>
      public const string INSTALLEDLOC = "\\InstallShield Installation Information\\{21DE34A9-454A-4136-8255-9EC1016CB421}";
      /// <summary>Name of the Library folder </summary>
      public const string LIBRARY_FOLDER = "\\ABBDTMLibrary";
      /// <summary>Name of the ini file </summary>
      public const string DTM_INFO_INI_FILE = "\\DTMInfo.ini";
      /// <summary>program files folder name in Program file</summary>
      public const string PROGRAM_FILES = "ProgramFiles";
      /// <summary>System folder name in Program file</summary>
      public const string WINDOWS_FOLDER = "windir";
      /// <summary>name of the xml file name</summary>
      public const string XML_FILE_NAME = "DTM500PatchInfo.xml";
      /// <summary>Name of the node to be parsed in xml file</summary>
      public const string NODE_NAME = "Name";
      /// <summary>Name of the node to be parsed in xml file</summary>
      public const string NODE_PATCH_FILE = "PatchFile";
      /// <summary>Name of the node to be parsed in xml file</summary>
      public const string NODE_VERSION = "Version";
      /// <summary>Name of the node to be parsed in xml file</summary>
      public const string NODE_PATH = "DriverFolder";
      /// <summary>Name of the node to be parsed in xml file</summary>
      public const string NODE_STARTALWVIEW = "StartAlwViewName";
      /// <summary>Name of the node to be parsed in xml file</summary>
      public const string NODE_DRIVERDTM = "DTMDriverName";
      /// <summary>Folder seperator </summary>
      public const string FOLDER_SEPARATOR = @"\";
      /// <summary>Command line to launch the patch</summary>
      public const string CMD_LINE_LAUNCH_PATCH = "/s /v/qn";
      /// <summary>key name for the inifile</summary>
      public const string INI_KEY_VER_INSTALLED = "VerInstalled";
      /// <summary>key name for the inifile</summary>
      public const string INI_KEY_VER_IN_PACKAGE = "VerInPackage";
      /// <summary>Name of the executable to register assembly in .net</summary>
      public const string REGASM_EXE = @"\Microsoft.NET\Framework\v2.0.50727\regasm.exe";
      /// <summary> Quotes </summary>
      public const string QUOTE = "\"";
      /// <summary>Global Assebmbly folder path</summary>
      public const string ASSEMBLY_GAC = @"\assembly\GAC_MSIL\";
      /// <summary> Name of the gacutil</summary>
      public const string GACUTIL_EXE = @"\Gacutil\gacutil.exe";
      /// <summary>Type library option of regasm</summary>
      public const string TLB_OPTION = " /tlb:";
      /// <summary> TEMP FOLDER </summary>
      public const string TEMP_FOLDER = "TEMP";
      /// <summary> Name of the drivers folder</summary>
      public const string DRIVER = "Drivers";
      /// <summary> Const String in uninstall progam argument required to remove slFEX DTM from gac</summary>
      public const string UNINSTALL_OPTION = "/u ";
      /// <summary> Extension of the type library files</summary>
      public const string TLB_EXTENSION = ".tlb";
      /// <summary> Extension of the assembly files</summary>
      public const string DLL_EXTENSION = ".dll";
      /// <summary> Unregister option of regasm</summary>
      public const string UNREGISTER_OPTION = " /unregister";
      /// <summary>Constant int value denoting the version in update package</summary>
      public const int INPACKAGE = 1;
      /// <summary>Constant int value denoting the installed version</summary>
      public const int INSYSTEM = 2;
      /// <summary>Constant Log Type</summary>
      public const int INFORMATION = 6;
      /// <summary>Constant Log Type</summary>
      public const int ERROR = 3;
      /// <summary>Constant value for Hiphen(-) </summary>
      public const string HIPHEN = "-";
      /// <summary>Constant value for SplitCharacter </summary>
      public const Char SPLIT_CHARACTER = '\\';
      /// <summary>Constant value for Library  </summary>
      public const string LIBRARY_FOLDER_NAME = "Library";
      /// <summary>Constant value for PatchUpdate log file. </summary>
      public const string PATCH_LOG_FILE = "DTM500PatchLog.txt";
      /// <summary>Constant value for Reg unreg log file. </summary>
      public const string REGUNREG_LOG_FILE = "DTM500RegUnRegLog.txt";
      /// <summary>Constant value for String.Format </summary>
      public const string LOGMSG_FORMAT = "{0:G}: {1} : {2}\r\n";
      /// <summary>Constant value for Debug folder</summary>
      public const string DEBUG_FOLDER = "Debug";
      /// <summary>Component name written to the log</summary>
      public const string COMPONENT_NAME = "DTGSetupHelper";
      /// <summary>String Append</summary>
      public const string APPEND_OUTPUT = " >> ";
      /// <summary>Silent option</summary>
      public const string SILENT_OPTION = " /silent";
      /// <summary>Section of the FEX300 in ini file</summary>
      public const string FEX300_SECTION = "ABBDTMFEX300";
      /// <summary>Registry path of the FEX300</summary>
      public const string FEX300_REG_ENTRY = @"SOFTWARE\DRAVEVIO\DRAVEVIO DTM500\DRAVEVIO DTM FEX300-HART";
      /// <summary>Registry value name of the FEX300 version</summary>
      public const string REG_KEYNAME = "Version";
   }
   #endregion

   /// <summary>
   /// Class to check the DLL version and call the patches for the specific DLL's
   /// </summary>
   public sealed class DTGSetupHelper
   {
      #region Initialisation
      // Class variables declarations            
      /// <summary>
      /// Log file name variable
      /// </summary>
      private string strLogFileName;
      /// <summary>
      /// Library folder name
      /// </summary>
      private string strLibraryFolder;
      /// <summary>
      /// Driver folder Nmae
      /// </summary>
      private string strDriverFolder;
      /// <summary>
      /// Window folder Nmae
      /// </summary>
      private string strWindowsFolder;
      /// <summary>
      /// Debug folder Nmae
      /// </summary>
      private string strDebugFolder;
      /// <summary>
      /// program files folder Nmae
      /// </summary>
      private string strProgramFilesFolder;
      /// <summary>
      /// ini file Nmae
      /// </summary>
      private string strIniFileName;
       /// <summary>   
      /// decleration for strRegUnReg.
      /// This member holds the string value of strRegUnReg [DTM500RegUnRegLog.txt]
      /// </summary>
      private string strRegUnregLog;

       /// <summary>
      /// Removeable assembly name
      /// </summary>
      private const string REMOVEABLE_ASSEMBLY_NAME = "DTGSetupHelper.dll";

       /// <summary>
       /// Config file name
       /// </summary>
      private const string CONFIG_FILE_NAME = "ABBDTM500Config.xml";     
      /// <summary>
      /// Config file path
      /// </summary>
      public static readonly string configFilePath;

      /// <summary>
      /// Runs once per process, before any instance exists, so configFilePath is fixed for the life
      /// of the process.
      /// </summary>
      static DTGSetupHelper()
      {
          string path = System.Reflection.Assembly.GetExecutingAssembly().Location;

          // Replace swaps every occurrence of the helper's own file name for the config file name;
          // if the assembly is loaded under another file name, the path is left unchanged and
          // points at the assembly itself.
          path = path.Replace(REMOVEABLE_ASSEMBLY_NAME, CONFIG_FILE_NAME);

          configFilePath = path;
      }
      /// <summary>
      /// Creation of the inifile object
      /// </summary>
      private INIFile objIniFileContent = new INIFile();
      #endregion

      #region BL Methods
      /// <summary>
      /// Run the dtm500 patch dlls
      /// </summary>
      public bool RunDTM500Patch()
      {
            
         #region try code          
         try
         {
            // Initialising the method
            Initialize();
            LogMessageToFile("RunDTM500Patch() - DRAVEVIO DTM500 Started Patch Update");


            // Defining the variable to hold the value
            System.Xml.XmlDocument objXMlDoc;
            System.Xml.XmlTextReader objXmlReader;

            System.Xml.XmlNodeList objDTMNameList; //name of the dtm dll to check the version
            System.Xml.XmlNodeList objFileNameList; // name of the patch to be run
            System.Xml.XmlNodeList objVersionList; // Version of the dtm dll
            System.Xml.XmlNodeList objDriverFolderList; // Driver folder path
            System.Xml.XmlNodeList objStartAlwViewList; // driver startalways view name
            System.Xml.XmlNodeList objDriverDTMList; // driver dtm name for unregistering


            

            // The patch list is resolved against the current working directory, not the assembly
            // folder, so the caller must start this from the folder that holds it. A missing list
            // is treated as success.
            if (System.IO.File.Exists(Constants.XML_FILE_NAME) == false)
            {
               LogMessageToFile("RunDTM500Patch() : Returned - No DTMPatchInfo.xml found");
               return true;
            }
            
            #region DOM API to read the xml file
            objXMlDoc = new System.Xml.XmlDocument();

            objXmlReader = new XmlTextReader(Constants.XML_FILE_NAME);

            if (null == objXmlReader)
            {
               LogMessageToFile("RunDTM500Patch() : objXMLReader Object null ");
               return true;
            }

            if (null == objXMlDoc)
            {
               LogMessageToFile("RunDTM500Patch() : objXMlDoc Object null ");
               return true;
            }

            // Clearing the resolver stops the reader from fetching external DTDs or entities named
            // in the patch list.
            objXmlReader.XmlResolver = null;

            // The reader is advanced once before Load, so the document is built from the reader's
            // current node onward.
            using (objXmlReader)
            {
               objXmlReader.Read();

               objXMlDoc.Load(objXmlReader);
            }

            // The six lists are matched by index only, so the patch list must hold every element
            // in the same order and count for each entry. A missing element shifts every later
            // entry, or throws out of range and stops the whole loop.
            objDTMNameList = objXMlDoc.GetElementsByTagName(Constants.NODE_NAME);
            objFileNameList = objXMlDoc.GetElementsByTagName(Constants.NODE_PATCH_FILE);
            objVersionList = objXMlDoc.GetElementsByTagName(Constants.NODE_VERSION);
            objDriverFolderList = objXMlDoc.GetElementsByTagName(Constants.NODE_PATH);
            objStartAlwViewList = objXMlDoc.GetElementsByTagName(Constants.NODE_STARTALWVIEW);
            objDriverDTMList = objXMlDoc.GetElementsByTagName(Constants.NODE_DRIVERDTM);

            if (objDTMNameList == null ||
                objFileNameList == null ||
                objVersionList == null ||
                objDriverFolderList == null ||
                objStartAlwViewList == null ||
                objDriverDTMList == null)
            {
               LogMessageToFile("RunDTM500Patch() : Object null ");
               return true;
            }
            #endregion
            // To read individual DTM info from the list and launch the respective patch
            for (int i = 0; i < objDTMNameList.Count; i++)
            {
               // Null here means the version file could not be read or parsed. An empty string
               // means no section matched the name.
               String strDTMVersion = GetIniFileValue(strIniFileName, objDTMNameList[i].InnerText);

               // A hyphen in the version file marks a component that is not installed, so it is
               // skipped as well as a missing value.
               if ((strDTMVersion != null) &&
                      (strDTMVersion.Length != 0) && (strDTMVersion.Equals(Constants.HIPHEN) == false))
               {
                  //Converting the dtm version number to a comaparable agrument
                  Version dtmVersion = new Version(strDTMVersion);
                  // Version needs two to four numeric parts, e.g. "1.2.3". A malformed value
                  // throws, and the catch below ends the loop for all remaining entries.
                  Version xmlVersion = new Version(objVersionList[i].InnerText);
                  // Only strictly older versions are patched. An equal or newer installed version
                  // is left alone, so running this twice does nothing the second time.
                  if (dtmVersion < xmlVersion)
                  {
                     // Forming the patch name and calling the regasm and the patching exe
                     string strPatchFile = strLibraryFolder;
                     // The patch file name from the list is appended to the library folder under
                     // the install-information path, e.g. "<ProgramFiles>\InstallShield
                     // Installation Information\{...}\ABBDTMLibrary\<PatchFile>".
                     strPatchFile = strPatchFile + Constants.FOLDER_SEPARATOR + objFileNameList[i].InnerText;
                     
                     
                     //executing and updateing the ini file
                     LogMessageToFile("RunDTM500Patch() - Installing Patch " + objDTMNameList[i].InnerText);

                    
                     //Unregister the driver dlls form gac
                     UnRegisterDriverdlls(objDriverFolderList[i].InnerText , 
                         objStartAlwViewList[i].InnerText, objDriverDTMList[i].InnerText);                    

                     //Install Patch
                     bool bPatched = LaunchApplication(strPatchFile, Constants.CMD_LINE_LAUNCH_PATCH);

                     //Registration of the dlls after the patch.
                     bPatched = RunRegasmForDriver(objDriverFolderList[i].InnerText, 
                         objStartAlwViewList[i].InnerText, objDriverDTMList[i].InnerText) && bPatched;

                     // The new version is recorded only when the patch and the registration succeeded.
                     if (bPatched == false)
                     {
                        LogMessageToFile("RunDTM500Patch() - Patch failed for " + objDTMNameList[i].InnerText);
                        continue;
                     }
                     
                     //Have to change the version of the FEX300 in the registry.
                     if (objDTMNameList[i].InnerText.Equals(Constants.FEX300_SECTION))
                     {
                         // Only the FEX300 entry keeps a registry version; this match is
                         // case-sensitive against the section name.
                         ChangeFEXRegistryVer(objVersionList[i].InnerText);
                     }

                     //setting the installed version in ini file
                     LogMessageToFile("DTGSetupHelper - RunDTM500Patch() : Updating the ini file for " + objDTMNameList[i].InnerText);
                     SetIniFileValue(strIniFileName, objDTMNameList[i].InnerText, objVersionList[i].InnerText);
                  }               
                  else
                  {
                     LogMessageToFile("RunDTM500Patch() - No Patch is required for " + objDTMNameList[i].InnerText);
                  }
               }
               else
               {
                  LogMessageToFile("RunDTM500Patch() - No Patch is required for " + objDTMNameList[i].InnerText);
               }
            }
            LogMessageToFile("Patch update Done");
            #endregion
         }

         catch (Exception except)
         {
            LogMessageToFile("RunDTM500Patch : Exception found " + except.Message);
            // Every path returns true, including failures, so the caller cannot tell success from
            // failure; the log file is the only record.
            return true;
         }
         finally
         {
         }
         return true;
      }


      /// <summary>
      /// Change the version information in registry
      /// </summary>
      /// <param name="strPatchVer">String version</param>
      private void ChangeFEXRegistryVer(String strPatchVer)
      {
          try
          {
              Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine;

              // CreateSubKey opens the key or creates it under HKLM, which needs administrative
              // rights; on failure the error goes only to Trace, not to the patch log.
              regKey = regKey.CreateSubKey(Constants.FEX300_REG_ENTRY);

              regKey.SetValue(Constants.REG_KEYNAME, strPatchVer);
              regKey.Close();
          }
          catch (Exception except)
          {
              System.Diagnostics.Trace.WriteLine(except.Message);
          }
      }
      #endregion

      #region Private Methods

      /// <summary>
      /// Initialise the private variable
      /// </summary>
      private void Initialize()
      {
         // For some reason system variables are returning null value when launced from the cmd
         // so I have used some other call to get the system windir env variable
         strWindowsFolder = GetWindowsFolder();
         // The order matters: the debug folder is built from strWindowsFolder and the library and
         // ini paths from strProgramFilesFolder, so those must be set first.
         strDebugFolder = GetDebugFolder();
         strProgramFilesFolder = GetProgramFilesFolder();
         strDriverFolder = GetDriverFolder();
         strLibraryFolder = GetLibraryFolder();
         strIniFileName = GetIniFileNameWithPath();
         strLogFileName = strDebugFolder + Constants.PATCH_LOG_FILE;
         strRegUnregLog = strDebugFolder + Constants.REGUNREG_LOG_FILE;
      }

      /// <summary>
      /// Log a string message to the log file.
      /// </summary>
      /// <param name="strMsg">
      /// Contains the string to be written to the file.
      /// </param>
      public void LogMessageToFile(string strMsg)
      {
         try
         {
            // Each entry is one line, e.g. "<date and time>: DTGSetupHelper : message".
            strMsg = String.Format(Constants.LOGMSG_FORMAT,
                                    DateTime.Now,
                                    Constants.COMPONENT_NAME,
                                    strMsg);

            System.IO.File.AppendAllText(strLogFileName, strMsg);
         }
         catch (Exception exc)
         {
            System.Diagnostics.Trace.WriteLine(exc.Message);
         }
      }

      /// <summary>
      /// To get the value of the ke from the inifile
      /// </summary>
      /// <param name="strFile">filename with location</param>
      /// <param name="strSection">section </param>
      private string GetIniFileValue(string strFile, string strSection)
      {
         string strKeyValue = "";
         string fileContent = "";
         try
         {
            System.IO.FileInfo objFileInfo = new System.IO.FileInfo(strFile);
               
            // The file is read whole on every call, so changes made on disk between calls are
            // picked up.
            using (System.IO.StreamReader srObj = objFileInfo.OpenText())
            {
               fileContent = srObj.ReadToEnd();
               srObj.Close();
            }
            
            // Setting Contents reparses the text and replaces the shared section list held by this
            // instance.
            objIniFileContent.Contents = fileContent;
            
            int NoSections = objIniFileContent.Sections.Count;

            for (int i = 0; i < NoSections; i++)
            {
               string sectionName = objIniFileContent.Sections[i].Name;

               if (String.Equals(sectionName, strSection))
               {
                  // The version is taken by position: the third key of the section, whatever its
                  // name. A section with fewer than three keys throws, and the method returns
                  // null.
                  strKeyValue = objIniFileContent.Sections[i].Keys[Constants.INSYSTEM].Value;
                  break;
               }
            }
            return strKeyValue;
         }
         catch (Exception exc)
         {
            LogMessageToFile(exc.Message);
            return null;
         }
      }

      /// <summary>
      /// To set the value of the ke from the inifile
      /// </summary>
      /// <param name="strFile">filename with location</param>
      /// <param name="strSection">section </param>
      private void SetIniFileValue(string strFile, string strSection, string strKeyValue)
      {
         string fileContent = "";
         try
         {
            System.IO.FileInfo objFileInfo = new System.IO.FileInfo(strFile);


            using (System.IO.StreamReader srObj = objFileInfo.OpenText())
            {
               fileContent = srObj.ReadToEnd();
               srObj.Close();
            }
            objIniFileContent.Contents = fileContent;

            int NoSections = objIniFileContent.Sections.Count;

            for (int i = 0; i < NoSections; i++)
            {
               string sectionName = objIniFileContent.Sections[i].Name;

               if (String.Equals(sectionName, strSection))
               {
                  // The third and second keys are both set to the new version, so each file
                  // section must keep its keys in the same order as when it was read.
                  objIniFileContent.Sections[i].Keys[Constants.INSYSTEM].Value = strKeyValue;
                  objIniFileContent.Sections[i].Keys[Constants.INPACKAGE].Value = strKeyValue;
                  break;
               }
            }
            // The whole file is written back from the parsed model, so blank lines and spacing are
            // normalised; comments and other lines without a delimiter are written back as read.
            objIniFileContent.SaveFile(strFile);
         }
         catch (Exception exc)
         {
            LogMessageToFile(exc.Message);
         }
      }

      /// <summary>
      /// To launch the Application
      /// </summary>
      /// <param name="strFileName">File name</param>
      /// <param name="command">Additional Parameter</param>
      /// <returns>True when the application ran and exited with code 0</returns>
      private bool LaunchApplication(string strFileName, string command)
      {
         try
         {
            LogMessageToFile("LaunhApplication() : " + strFileName + "  " +  command);
            ProcessStartInfo info = new ProcessStartInfo();
            // WindowStyle Hidden hides any window the started process opens; CreateNoWindow is not
            // the flag used for that here.
            info.CreateNoWindow = false;
            info.FileName = strFileName;
            info.Arguments = command;
            info.WindowStyle = ProcessWindowStyle.Hidden;

            //Start the process
            using (Process process = Process.Start(info))
            {
               //Wait until completing
               process.WaitForExit();
               return process.ExitCode == 0;
            }
         }
         catch (Exception exc)
         {
            LogMessageToFile("LaunchApplication() : Exception found " + exc.Message);
            return false;
         }
      }

      /// <summary>
      /// Execute regasm on the installed dlls
      /// </summary>
      /// <param name="strDTMFolder">Platform folder in the drivers folder</param>
      /// <param name="strDriverStartAlwView">Driver view name</param>
      /// <param name="strDriverDTM">Driver name</param>
      /// <returns>True when both assemblies were registered</returns>
      private bool RunRegasmForDriver(string strDTMFolder,string strDriverStartAlwView,string strDriverDTM)
      {
          // The path points at the framework 2.0 regasm under the Windows folder, unquoted: it is
          // the program's file name, not an argument.
          String regasm = strWindowsFolder + Constants.REGASM_EXE;

          String strDLLFileName, strTLBFileName, strParam;
          // Paths are joined with no separator, so the driver folder name from the list must carry
          // its own leading and trailing backslashes, e.g. "\Vendor\" gives
          // "<root>Drivers\Vendor\View.dll".
          strDLLFileName = strDriverFolder +
                       Constants.DRIVER + strDTMFolder + strDriverStartAlwView + Constants.DLL_EXTENSION;

          strTLBFileName = strDriverFolder +
                       Constants.DRIVER + strDTMFolder + strDriverStartAlwView + Constants.TLB_EXTENSION;

          // Each driver assembly is registered with its own type library before the second one, in
          // the reverse of the unregister order.
          strParam = Constants.QUOTE + strDLLFileName + Constants.QUOTE + Constants.TLB_OPTION + Constants.QUOTE + strTLBFileName + Constants.QUOTE + Constants.SILENT_OPTION;
          bool bRegistered = LaunchApplication(regasm, strParam);

          strDLLFileName = strDriverFolder +
                      Constants.DRIVER + strDTMFolder + strDriverDTM + Constants.DLL_EXTENSION;

          strTLBFileName = strDriverFolder +
                      Constants.DRIVER + strDTMFolder + strDriverDTM + Constants.TLB_EXTENSION;

          strParam = Constants.QUOTE + strDLLFileName + Constants.QUOTE + Constants.TLB_OPTION + Constants.QUOTE + strTLBFileName + Constants.QUOTE + Constants.SILENT_OPTION;
          return LaunchApplication(regasm, strParam) && bRegistered;
      }

      /// <summary>
      /// Un register the driver dlls in gac and remove it from gac
      /// </summary>
      /// <param name="strDTMFolder"> DTM name folder path except install path</param>
      /// <param name="strDriverStartAlwView">Driver name that contain AssemblyInfo.cs</param>
      /// <param name="strDriverDTM">Driver name lithium one</param>
      private void UnRegisterDriverdlls(string strDTMFolder, string strDriverStartAlwView , string strDriverDTM)
      {
          try
          {
              String regasm = strWindowsFolder + Constants.REGASM_EXE;

              String strDLLFileName, strDriverDLLFileName, strTLBFileName, strParam;
              strDLLFileName = strDriverFolder +
                           Constants.DRIVER + strDTMFolder + strDriverStartAlwView + Constants.DLL_EXTENSION;

              strTLBFileName = strDriverFolder +
                           Constants.DRIVER + strDTMFolder + strDriverStartAlwView + Constants.TLB_EXTENSION;

              strParam = Constants.QUOTE + strDLLFileName + Constants.QUOTE + Constants.TLB_OPTION + Constants.QUOTE + strTLBFileName + Constants.QUOTE + Constants.UNREGISTER_OPTION + Constants.SILENT_OPTION;
              // Unregistering uses the same paths as registering, so both methods must build names
              // the same way.
              LaunchApplication(regasm, strParam);

              //comming across the file in use exception, so deleting the file after unregister
              System.IO.File.Delete(strTLBFileName);


              strDriverDLLFileName = strDriverFolder +
                          Constants.DRIVER + strDTMFolder + strDriverDTM + Constants.DLL_EXTENSION;

              strTLBFileName = strDriverFolder +
                          Constants.DRIVER + strDTMFolder + strDriverDTM + Constants.TLB_EXTENSION;

              strParam = Constants.QUOTE + strDriverDLLFileName + Constants.QUOTE + Constants.TLB_OPTION + Constants.QUOTE + strTLBFileName + Constants.QUOTE + Constants.UNREGISTER_OPTION + Constants.SILENT_OPTION;
              LaunchApplication(regasm, strParam);

              //comming across the file in use exception, so deleting the file after unregister
              System.IO.File.Delete(strTLBFileName);

              //Forming the parameter to remove the assemblies from GAC
              String strTempFolder, UnstallGacutil, uninstallParam;
              // gacutil is expected in a Gacutil folder under TEMP; if it is absent the launch
              // fails, is logged, and the steps below still run.
              strTempFolder = Environment.GetEnvironmentVariable(Constants.TEMP_FOLDER);
              UnstallGacutil = strTempFolder + Constants.GACUTIL_EXE;
              // gacutil /u takes the assembly name without the extension, so the bare driver names
              // from the list are passed here.
              uninstallParam = Constants.UNINSTALL_OPTION + strDriverDTM + Constants.SILENT_OPTION;

              // Running the gacutil to remove the dlls from gac forcfully.
              LaunchApplication(UnstallGacutil, uninstallParam);
              uninstallParam = Constants.UNINSTALL_OPTION + strDriverStartAlwView + Constants.SILENT_OPTION;
              LaunchApplication(UnstallGacutil, uninstallParam);

              //In windows 7 the gacutil is not completly removing from gac.
              // A folder that gacutil did remove is skipped, so the DLL deletes below still run.
              String strGacFolder = strWindowsFolder + Constants.ASSEMBLY_GAC + strDriverDTM;
              if (System.IO.Directory.Exists(strGacFolder))
                  System.IO.Directory.Delete(strGacFolder, true);
              strGacFolder = strWindowsFolder + Constants.ASSEMBLY_GAC + strDriverStartAlwView;
              if (System.IO.Directory.Exists(strGacFolder))
                  System.IO.Directory.Delete(strGacFolder, true);

              //Removing the old dlls bcoz of some file in use exception
              System.IO.File.Delete(strDLLFileName);
              System.IO.File.Delete(strDriverDLLFileName);
          }
          catch (Exception exc)
          {
              LogMessageToFile("UnRegisterDriverdlls() : Exception found " + exc.Message);
          }
      }

      /// <summary>
      /// returns debug folder of the cmd
      /// </summary>
      private string GetDebugFolder()
      {
         // Logs go to "<windir>\Debug\", which must exist and be writable, or every log write
         // fails quietly.
         string strDebugFol = strWindowsFolder + Constants.FOLDER_SEPARATOR + Constants.DEBUG_FOLDER + Constants.FOLDER_SEPARATOR;
         return strDebugFol;
      }
     
      /// <summary>
      /// returns Library folder of the cmd
      /// </summary>
      private string GetLibraryFolder()
      {
         // The library and version file sit under the install-information folder below Program
         // Files, named by the setup product code.
         string strLibraryFol = strProgramFilesFolder + Constants.INSTALLEDLOC + Constants.LIBRARY_FOLDER;
         return strLibraryFol;
      }

      /// <summary>
      /// returns ini folder of the cmd
      /// </summary>
      private string GetIniFileNameWithPath()
      {
         string strIniFolder = strProgramFilesFolder + Constants.INSTALLEDLOC + Constants.DTM_INFO_INI_FILE;
         return strIniFolder;
      }

      /// <summary>
      /// returns Windows folder of the cmd
      /// </summary>
      private string GetWindowsFolder()
      {
          return (Environment.GetEnvironmentVariable(Constants.WINDOWS_FOLDER)); 
      }

      /// <summary>
      /// returns programfile folder of the cmd
      /// </summary>
      private string GetProgramFilesFolder()
      {
         return Environment.GetEnvironmentVariable(Constants.PROGRAM_FILES);
      }

      /// <summary>
      /// Since the cmd passing wrong folder, calulating the driver folder
      /// </summary>
      private string GetDriverFolder()
      {
         // Keeps every path part before the first folder named exactly "Library" (case-sensitive),
         // with a trailing backslash, e.g. "C:\X\Library\Bin" gives "C:\X\". With no such folder
         // the whole current directory is returned.
         string strFolder = Environment.CurrentDirectory;
         String[] folderNames = strFolder.Split(Constants.SPLIT_CHARACTER);

         String strDriverFolderTemp = "";
         foreach (String str in folderNames)
         {
            if (str.Equals(Constants.LIBRARY_FOLDER_NAME)) break;
            strDriverFolderTemp = strDriverFolderTemp + str + Constants.FOLDER_SEPARATOR;
         }

         return strDriverFolderTemp;
      }
      #endregion
   }
}
