/*
 * Checks a remote update service for a newer plugin release without blocking the caller.
 * CheckUpdates downloads a JSON document on a BackgroundWorker, and its completion handler passes
 * the text to ParseJsonResult. That method requires the status, version, date and url fields and
 * compares the version with the running plugin's. It then either shows an AlertCustom near the
 * bottom-right of the primary screen or writes a message to the Rhino command line. Failures are
 * reported on the command line rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using RNLocalization;
using Rhino;

namespace RhinoNest.Commands.Updater
{
   public class RhinoNestUpdater
    {
       #region Constants

       private const string CURRENT_VERSION_URL = "https://updates.example/updates.php?product=RhinoNest&url=YES";
       private const string STATUS = "status";
       private const string VERSION = "version";
       private const string UPDATE_TIME = "date";
       private const string URL = "url";

     #endregion

       #region Version check

       // check if the current version of the plugin is the last one
       public static void CheckUpdates()
       {
           try
           {
               var jsonUri = new Uri(CURRENT_VERSION_URL);

               var webClient = new BackgroundWorker();
               webClient.DoWork += (sender, e) =>
               {
                   try
                   {
                       var client = new WebClient();
                       var jsonContent = client.DownloadString(jsonUri);
                       // If the download throws, e.Result stays null, so the completion handler
                       // returns at its empty-string check after the failure message is written
                       // here.
                       e.Result = jsonContent;
                   }
                   catch (Exception)
                   {
                       RhinoApp.WriteLine(Localize.RhinoNestUpdaterCheckForUpdatesFailedCantContactServerToVerifyIfTheLatestVersionIsInstalled_);
                   }
               };
               webClient.RunWorkerCompleted += (sender, e) =>
               {
                   if (e == null)
                       return;

                   // A result that is not a string becomes null here, so it is ignored like an
                   // empty download.
                   var jsonResult = e.Result as string;
                   if (string.IsNullOrEmpty(jsonResult))
                       return;

                   ParseJsonResult(jsonResult);
               };
               webClient.RunWorkerAsync();
           }
           catch (Exception)
           {
               // This catch covers only the setup of the worker; errors during the download are
               // caught inside DoWork.
               RhinoApp.WriteLine(Localize.RhinoNestUpdaterCheckForUpdatesFailedCantContactServerToVerifyIfTheLatestVersionIsInstalled_);
           }
       }

       // Show toast message for update
       internal static void NewVersionReleased(string newVersion, string linkToDownload)
       {
               var alert = new AlertCustom(newVersion, linkToDownload);
               // The right edge sits 10 pixels inside the working area, and the bottom edge aligns
               // with the working area's bottom, so the alert stays clear of the taskbar.
               alert.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - alert.Width - 10,
                 Screen.PrimaryScreen.WorkingArea.Bottom - alert.Height);
               alert.Show(false);
       }

       // parse the result and compare it with the current version
       static void ParseJsonResult(string resultStr)
       {
           try
           {
               if (string.IsNullOrEmpty(resultStr))
                   return;

               var result = JObject.Parse(resultStr);

               var status = result[STATUS];
               var version = result[VERSION];
               var updateTime = result[UPDATE_TIME];
               var linkToApp = result[URL];

               string sStatus = "";
               string sVersion = "";
               string sUpdateTime = "";
               string sLinkToApp = "";

               if(status != null)
                   sStatus = status.ToString();
               if (version != null)
                   sVersion = version.ToString();
               if (updateTime != null)
                   sUpdateTime = updateTime.ToString();
               if (linkToApp != null)
                   sLinkToApp = linkToApp.ToString();
               

               // The status must convert to exactly the text "true", which is case-sensitive, and
               // the other three fields must be non-empty, or no comparison is made.
               if (sStatus != "true" || sVersion == string.Empty || sUpdateTime == string.Empty ||
                   sLinkToApp == string.Empty)
               {
                   RhinoApp.WriteLine("3" + Localize.SomethingWentWrongDuringTheSearchForUpdatesForThePlugin + " " + Localize.AplicationTitle);
                   return;
               }
             


               var thisAppVersion = RhinoNestPlugin.ThePlugin.Version.ToString(CultureInfo.InvariantCulture);
               Version checkUpdatesVersion;
               Version thisAppVersionParsed;
               // When both strings parse as Version, the parts compare numerically: "1.2.10" is
               // newer than "1.2.9". Otherwise the dots are removed and the results are compared
               // as integers. For example, "2" does not parse as a Version, so it becomes 2, while
               // "1.2.9" becomes 129, and 2 > 129 is false.
               bool isNewer = Version.TryParse(sVersion, out checkUpdatesVersion) && Version.TryParse(thisAppVersion, out thisAppVersionParsed)
                   ? checkUpdatesVersion > thisAppVersionParsed
                   : Convert.ToInt32(sVersion.Replace(".", "")) > Convert.ToInt32(thisAppVersion.Replace(".", ""));
               if (isNewer)
               {
                   NewVersionReleased(Localize.AplicationTitle + " " + sVersion, sLinkToApp);
               }
               else
               {
                   RhinoApp.WriteLine(Localize.AplicationTitle + " " + string.Format(Localize.sYouhaveinstalledthelatestversionof0,
                       Localize.AplicationTitle));
               }
           }
           catch (Exception)
           {
               // Any exception, such as malformed JSON or a non-numeric version reaching
               // Convert.ToInt32, prints the same "latest version" message as an up-to-date
               // result.
               RhinoApp.WriteLine(Localize.AplicationTitle + " " + string.Format(Localize.sYouhaveinstalledthelatestversionof0,
                   Localize.AplicationTitle));
           }


       }

       #endregion
    }
}
