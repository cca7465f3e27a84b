/*
 * Drives the album engine end to end as a console program, in one fixed order. It sets up folders,
 * starts a timer that closes modal dialogs, initialises the engine, and then works through the
 * shopping basket, ordering, photo-share login, the update loop, serialization round trips,
 * first-time setup, two new-album runs, more orders, backup, reorder, add-page and a content
 * update. Many steps are made twice: once through an ElmeFen call that names a member chain in a
 * string, with results coming back in the shared ref variables outtxt, info and infonum, and once
 * directly on the static ObdeVan.Config. Background work is awaited by polling
 * ObdeVan.ThreadProc.CurrentState until it reaches FINISHED. The nested MessageBox takes the place
 * of the Windows one inside this class, so prompts are printed and answered on their own.
 */
using System;
using System.Collections.Generic;
using CrossPlatform;
using TelbeLia.Objects;
using System.Threading;
using TelbeLia.Utilities;
using TelbeLia.Utilities.JavaScript;
using TelbeLia.Utilities.JavaScript.DataObjects;
using ObdeVan;
using System.IO;
using BarcodeLib;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Drawing;


namespace ObdeVan
{
	/// <summary>
	/// Main's steps all go through the same static ObdeVan.Config, so the order of the OpenAlbum
	/// calls decides which album each later ordering or page step works on.
	/// </summary>
	class MainClass
    {
        /// <summary>
        /// Windows Forms expects its thread in a single-threaded apartment, and both the
        /// dialog-closing Timer and any form the engine shows run on this main thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // info, infonum and outtxt are passed by ref to every ElmeFen call, so each call
            // overwrites what the previous one left in them.
            string info = string.Empty;
            int infonum = 0;
            string outtxt = string.Empty;

            object[] argObject = new object[] { };
            // Filled by the two RunIntMethod calls that count SourcePictures, and then used as the
            // bound of the copy loops.
            int pictureCount = 0;

            // Six folder names are handed to XCode.Init before any other engine call is made.
            XCode.Init
            (
                "Cliparts",
                "Backgrounds",
                "Frames",
                "Effects",
                "Masks",
                "PlaceHolder"
            );

            // Below are relevant only to this console app
            string strInstall = "D:\\PhotoEditor\\v7.1\\Main";
            // Windows defaults, used when no argument is given; the Mac branch and a command-line
            // folder each replace them.
            string strUploadFile = "Z:\\Mono_Project_DO_NOT_DELETE!\\MPR500 Pro 5\\TempImages";
            string AlbumCode = @"7H99BRGG";

		// On a Mac, the upload folder is derived from the install folder rather than being a
		// separate path.
		if (CrossPlatform.OsUtils.IsMac)
		{
				strInstall = "/Volumes/SharedFiles/Mono_Project_DO_NOT_DELETE!/MPR500 Pro 5";
				AlbumCode = "BEB1G4KT";
				strUploadFile = System.IO.Path.Combine(strInstall, "TempImages");
            }
            string strTemporary = "D:\\Temporary";
            string strTestImage = "C:\\Test.PNG";
            if (args.Length > 0) // a folder of this machine holding the program's data, the albums named below and the test files
            {
                // GetFullPath resolves a relative argument against the current directory. For
                // example, "data" run from C:\Work becomes C:\Work\data, which then yields
                // C:\Work\data\TempImages, C:\Work\data\Temporary and C:\Work\data\Test.PNG.
                strInstall = Path.GetFullPath(args[0]);
                strUploadFile = Path.Combine(strInstall, "TempImages");
                strTemporary = Path.Combine(strInstall, "Temporary");
                strTestImage = Path.Combine(strInstall, "Test.PNG");
            }

            // The engine's Windows branches show their dialogs modal (a Mac front end drives them through the API instead):
            // with nobody to answer them here, each one is closed (Cancel) as soon as it shows.
            System.Windows.Forms.Timer dialogCloser = new System.Windows.Forms.Timer();
            // A Forms Timer only ticks while a message loop is pumping. Main never starts one, but
            // a modal ShowDialog runs its own loop, so the closer fires within about 200 ms of
            // each dialog appearing.
            dialogCloser.Interval = 200;
            dialogCloser.Tick += delegate
            {
                // Closing a form removes it from Application.OpenForms, and changing a collection
                // during a foreach over it throws, so the forms are copied to an array first.
                Form[] forms = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
                // Only modal forms are closed; modeless windows stay open.
                foreach (Form form in forms)
                    if (form.Modal)
                    {
                        Console.WriteLine("Dialog closed: " + form.GetType().Name + " " + form.Text);
                        // Closing the form ends its ShowDialog call and hands control back to the
                        // engine code that opened it.
                        form.Close();
                    }
            };
            dialogCloser.Start();

            // Do Init by assigning variable
            string cInit = "ObdeVan.ObdeVan:InitData";
            // The InitData arguments, in order: the install folder, the AlbumMaker.app path inside
            // it, and a fixed identifier string.
            object[] dicInit = new object[]
            {
                strInstall,
                System.IO.Path.Combine(strInstall, "AlbumMaker.app"),
                "FF:FE:23:CE:64:99"
            };
            // The text before the colon names the type and the text after it names the method.
            // This runs before any use of ObdeVan.Config below.
            ElmeFen.RunStringMethod(cInit, dicInit, ref outtxt ,ref info, ref infonum );

            // The order list is refreshed before OpenAlbum, and the same pairing recurs before
            // most album switches further down.
            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OpenAlbum("754BW4UU");
            ObdeVan.Config.ShoppingBasketCtrl.PrepareForOrdering();
            if (ObdeVan.Config.ShoppingBasketCtrl.SubmitDialogIsOpen) // held open for a front end on the Mac only
            {
                // Opens the properties of basket item 0, sets its quantity to 2 and recalculates
                // its price tags. It then closes with true, reopens item 0 and moves on to item 1.
                ObdeVan.Config.ShoppingBasketCtrl.SubmitDialog.ShowPropertiesWindow(0);
                ObdeVan.Config.ShoppingBasketCtrl.SubmitDialog.CurrentOrderProperties.Quantity = 2;
                ObdeVan.Config.ShoppingBasketCtrl.SubmitDialog.CurrentOrderProperties.UpdatePriceTags();
                ObdeVan.Config.ShoppingBasketCtrl.SubmitDialog.ClosePropertiesWindow(true);
                ObdeVan.Config.ShoppingBasketCtrl.SubmitDialog.ShowPropertiesWindow(0);
                ObdeVan.Config.ShoppingBasketCtrl.SubmitDialog.ShowPropertiesWindow(1);
            }
            if (ObdeVan.Config.ShoppingBasketCtrl.CustomerDialogIsOpen)
            {
                // The string path ends in the Length property, so outtxt receives the same count
                // that the next line reads directly.
                ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|ShoppingBasketCtrl|CustomerDialog|Countries|Length", null, ref outtxt, ref info, ref infonum);
                int count = ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Countries.Length;
                int titleCount = ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Titles.Length;

                // Every text field of the customer form gets the same value, and BirthDate gets
                // today's date. CloseCustomerDialog(true) then closes the form with these values.
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Title = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.FirstName = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.MiddleName = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.LastName = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.BirthDate = DateTime.Today;
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Phone1 = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Phone2 = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Email = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Street = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.City = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Neighborhood = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Zip = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.State = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CustomerDialog.Country  = "XXXXX@XX.com";
                ObdeVan.Config.ShoppingBasketCtrl.CloseCustomerDialog (true);
            }
            // Ordering is prepared again after the customer form has closed, so the submit state
            // is read fresh.
            ObdeVan.Config.ShoppingBasketCtrl.PrepareForOrdering();
            if (ObdeVan.Config.ShoppingBasketCtrl.SubmitDialogIsOpen)
            {
            }
            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            if (ObdeVan.Config.OrderAlbumCtrl.CanInitNewShipment)
            {
            }

            ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderingInfo();
            ObdeVan.Config.OrderAlbumCtrl.InitNewShipment();
            // The settings string is read, written back unchanged and read again.
            // SetOrderingSettings is therefore fed its own output.
            string order_settings = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderingSettings();
            ObdeVan.Config.OrderAlbumCtrl.JSHook.SetOrderingSettings(order_settings);
            ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderingSettings();

            ObdeVan.Config.OrderAlbumCtrl.ValidateCoupon("123");
            ObdeVan.Config.OrderAlbumCtrl.StartFTPPayment();
            ObdeVan.Config.OrderAlbumCtrl.CreateOrder();

            string pricesInfo = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetPricesInfo();

            // The same file is queued and imported twice, each time through ClickedAddImages_Step1
            // followed by ClickedImportImages.
            ObdeVan.Config.ImagesToAdd.Add("Test1.tiff");
            ObdeVan.Config.ClickedAddImages_Step1();
            ObdeVan.Config.ClickedImportImages();

            ObdeVan.Config.ImagesToAdd.Add("Test1.tiff");
            ObdeVan.Config.ClickedAddImages_Step1();
            ObdeVan.Config.ClickedImportImages();

            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            ObdeVan.Config.OrderAlbumCtrl.InitNewShipment();
            ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderingSettings();
            ObdeVan.Config.OrderAlbumCtrl.CreateOrder();


            ObdeVan.Config.OrderAlbumCtrl.Refresh();

            // Shipment group and method are set by index, with 0 being the first entry.
            ObdeVan.Config.OrderAlbumCtrl.CurrentSelectedShipmentMethodGroup = 0;
            ObdeVan .Config.OrderAlbumCtrl.CurrentSelectedShipmentMethod = 0;

            ObdeVan.Config.OrderAlbumCtrl.ValidateCoupon("ABC123456");

            string build_A = OsUtils.AssemblyVersionString;

            ObdeVan.Config.NewAlbumCtrl.PrepareForNewAlbum();
            ObdeVan.Config.WebPhotoShareCtrl.PrepareForPhotoShare();
            // The login response is built as LoginUrl plus a query with a token and
            // LoginResult=true. It is set before PhotoShareLogin runs.
            ObdeVan.Config.WebPhotoShareCtrl
                .SetLoginResponce
                (ObdeVan.Config.WebPhotoShareCtrl.LoginUrl + "?token=TOKEN_PLACEHOLDER&LoginResult=true");
            ObdeVan.Config.WebPhotoShareCtrl.PhotoShareLogin();
            LoginResultC loginResult = new LoginResultC();
            // A fresh LoginResultC is turned into JSON here and parsed back into a dictionary
            // further down. This is a round trip of the JSON helpers.
            string loginResultJS = JavaScriptUtility.ConvertToJSON(loginResult);

            // Nodes[0] indexes into the folder tree inside the path string; Id and then Label of
            // that node's folder are read into outtxt.
            ElmeFen.RunStringMethod(
                "ObdeVan.ObdeVan|Config|WebPhotoShareCtrl|FoldersTree|Nodes[0]|Tag|Folder|Id",
                new object[] { },
                ref outtxt,
                ref info,
                ref infonum);
            ElmeFen.RunStringMethod(
                "ObdeVan.ObdeVan|Config|WebPhotoShareCtrl|FoldersTree|Nodes[0]|Tag|Folder|Label",
                new object[] { },
                ref outtxt,
                ref info,
                ref infonum);

            Dictionary<string, object> dict = new Dictionary<string, object>();
            JavaScriptUtility.ConvertFromJSON(loginResultJS, ref dict);

            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OpenAlbum("6WQQ6EX1");

            // updateType starts at -1 and is passed to TryToUpdate on each pass. After a pass, the
            // manager's UpdateType and UpdateMessage decide what happens. An empty message ends
            // the loop. Type -1 shows an error and stops. Type 0 offers a software update and sets
            // the next pass to 1. Type 10 offers a content update and sets it to 2. Type 20 shows
            // a message and stops. Any other type with a message keeps TryToUpdate's own return
            // value as the loop condition.
            int updateType = -1;
            bool continueChecking = true;
            do
            {
                continueChecking = ObdeVan.Config.TryToUpdate(updateType);
                // These values are read only after TryToUpdate has run in the same pass.
                int foundType = AlbumMakerUpdateManager.UpdateType;
                string updateMessage = AlbumMakerUpdateManager.UpdateMessage;
                string updateFileName = AlbumMakerUpdateManager.UpdateFileName;
                if (updateMessage != string.Empty)
                {
                    if (foundType == -1)
                    {
                        continueChecking = false;
                        MessageBox.Show(updateMessage, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (foundType == 0)
                    {
                        updateType = 1;
                        // The nested MessageBox answers Yes to YesNo, so UpdateSoftware always
                        // runs here.
                        DialogResult re = MessageBox.Show(updateMessage, "update?", MessageBoxButtons.YesNo);
                        if (re == DialogResult.Yes)
                        {
                            bool result = ObdeVan.Config.UpdateSoftware();
                            if (result == false)
                            {

                            }
                            else
                            {
                                // Polls every 100 ms until the background update reports FINISHED
                                // before the loop goes on to its next check.
                                while (ObdeVan.ThreadProc.CurrentState != ObdeVan.ThreadProc.Status.FINISHED)
                                    System.Threading.Thread.Sleep(100);
                            }
                        }
                    }
                    else if (foundType == 10)
                    {
                        updateType = 2;
                        DialogResult re = MessageBox.Show(updateMessage, "update?", MessageBoxButtons.YesNo);
                        if (re == DialogResult.Yes)
                        {
                            // Step 1 and step 2 are separated by a wait on ThreadProc. When step 2
                            // returns false, the code waits again and then re-reads the manager's
                            // type and message.
                            if (ObdeVan.Config.DownloadAndUpdateContentStep1() == false)
                            {
                            }
                            else
                            {
                                while (ObdeVan.ThreadProc.CurrentState != ObdeVan.ThreadProc.Status.FINISHED)
                                    System.Threading.Thread.Sleep(100);
                                if (ObdeVan.Config.DownloadAndUpdateContentStep2() == false)
                                {
                                    while (ObdeVan.ThreadProc.CurrentState != ObdeVan.ThreadProc.Status.FINISHED)
                                        System.Threading.Thread.Sleep(100);
                                    foundType = AlbumMakerUpdateManager.UpdateType;
                                    updateMessage = AlbumMakerUpdateManager.UpdateMessage;

                                    // Type 15 asks for confirmation before
                                    // UpdateContentAfterConfirm runs, and a failure there shows
                                    // the manager's newest message. Any other type after step 2 is
                                    // shown as an error.
                                    if (foundType == 15)
                                    {
                                        DialogResult re2 = MessageBox.Show(updateMessage, "warning", MessageBoxButtons.YesNo);
                                        if (re2 == DialogResult.Yes)
                                        {
                                            if (ObdeVan.Config.UpdateContentAfterConfirm() == false)
                                            {
                                                updateMessage = AlbumMakerUpdateManager.UpdateMessage;
                                                MessageBox.Show(updateMessage, "error", MessageBoxButtons.OK);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(updateMessage, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                        }
                    }
                    else if (foundType == 20)
                    {
                        continueChecking = false;
                        MessageBox.Show(updateMessage, "update", MessageBoxButtons.OK);
                    }
                }
                else
                {
                    continueChecking = false;
                }
            } while (continueChecking);

            // The open album's AlbumData is serialized to JSON once the update loop has ended.
            string json = JavaScriptUtility.ConvertToJSON(ObdeVan.Config.CommonData.AlbumData);
            List<string> list = new List<string>();

            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            ObdeVan.Config.OrderAlbumCtrl.CreateOrder();

            // Reads the tracer's last error right after CreateOrder, so it reflects that order
            // attempt or something earlier.
            string check = CrossPlatform.Tracer.GetLastError();

            ObdeVan.Config.ClickedSelectPage(3);

            List<JSErrorData> errorData = new List<JSErrorData>();
            // Serializes an empty JSONErrorData list, which exercises the converter on a typed but
            // empty collection.
            string checkJson = JavaScriptUtility.ConvertToJSON(errorData);

            ObdeVan.Config.ClickedSaveAsTemplate();

            // Page1 is set after the template save here; later, at the second use, it is set
            // before the save.
            ObdeVan.Config.CommonData.Page1 = 5;

            JSOrderingInfo info1 = new JSOrderingInfo();

            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            string ni = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetPricesInfo();
            ObdeVan.Config.OrderAlbumCtrl.InitNewShipment();
            // Shipment, method, quantity and a few user-data fields are set on the new shipment
            // before the JSHook getters read them back as strings.
            ObdeVan.Config.OrderAlbumCtrl.CurrentSelectedShipment = 0;
            ObdeVan.Config.OrderAlbumCtrl.CurrentSelectedShipmentMethod = 0;
            ObdeVan.Config.OrderAlbumCtrl.CurrentShipmentQuantity = 1;
            ObdeVan.Config.OrderAlbumCtrl.CurrentShipmentUserData.FirstName = "DD";
            ObdeVan.Config.OrderAlbumCtrl.CurrentShipmentUserData.LastName = "DD";
            ObdeVan.Config.OrderAlbumCtrl.CurrentShipmentUserData.Phone = "DD";
            ObdeVan.Config.OrderAlbumCtrl.CurrentShipmentUserData.State = "DD";
            // The current settings are saved in setop, the contents of JSON.txt from the current
            // directory are applied, and then setop is applied again to restore them.
            string setop = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderingSettings();
            string opp = ObdeVan.Config.OrderAlbumCtrl.JSHook.SetOrderingSettings(System.IO.File.ReadAllText("JSON.txt"));
            ObdeVan.Config.OrderAlbumCtrl.JSHook.SetOrderingSettings(setop);
            string setop1 = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderingInfo();
            string orderNumJS = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetOrderData();
            ObdeVan.Config.OrderAlbumCtrl.JSHook.GetPricesInfo();
            // Reads the validity string, then the end-user data, and writes that data straight
            // back through SetEndUserData.
            string val = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetEndUserDataValidity();
            string data = ObdeVan.Config.OrderAlbumCtrl.JSHook.GetEndUserData();
            ObdeVan.Config.OrderAlbumCtrl.JSHook.SetEndUserData(data);



            // The cast does not copy, so the two items are added to the very list object stored
            // under "3_FinishingStrList". A missing key or a value of another type makes this line
            // throw.
            List<string> l = (List<string>)ObdeVan.Config.OrderAlbumCtrl.UIProperties["3_FinishingStrList"];
            l.Add("Finishing 2");
            l.Add("Finishing 3");

            string LJSON = JavaScriptUtility.ConvertToJSON(l);
            // Rows[2] is the third row of the first pickup-points table, and ItemArray yields its
            // values as an object array for the JSON converter.
            string LJSON2 = JavaScriptUtility.ConvertToJSON(ObdeVan.Config.OrderAlbumCtrl.PickupPoints.Tables[0].Rows[2].ItemArray);
            // The relative file name is resolved against the current directory, and the
            // constructor throws if the file is not there.
            Bitmap b = new Bitmap("AlbumSample.jpg");

            string lastP = JavaScriptUtility.ConvertToJSON(ObdeVan.Config.OrderAlbumCtrl.AlbumPrice);
            Bitmap b1 = new Bitmap(1, 1);
            // Any exception in the two serialization round trips is caught and traced, so the
            // steps after this block still run.
            try
            {
                Tracer.Trace("[SERIALIZATION]\r\nBeginning serialization");

                JavaScriptSerializer s = new JavaScriptSerializer();
                Tracer.Trace("[SERIALIZATION]\r\nCreated serialization object");
                string sData = s.Serialize(ObdeVan.Config.OrderAlbumCtrl.UserData);
                Tracer.Trace("[SERIALIZATION]\r\nUser Data:\r\n" + sData);
                // User data goes through JavaScriptSerializer and back into a new
                // AlbumMakerEndCustomerData. The first name is traced to show that the round trip
                // worked.
                AlbumMakerEndCustomerData newData = s.Deserialize<AlbumMakerEndCustomerData>(sData);
                Tracer.Trace("[SERIALIZATION]\r\nDe-Serialized user data. User FName is " + newData.FirstName);


                string sData2 = s.Serialize(ObdeVan.Config.CommonData.AlbumOrderData);
                Tracer.Trace("[SERIALIZATION]\r\nAlbumOrderData:\r\n" + sData2);
                // Commas and then opening braces outside quoted text get line breaks. Because JSON
                // allows whitespace between tokens, the deserializer must still accept the result.
                // For example, {"a":"x,y","b":1} becomes a line break, then {, then a line break,
                // then "a":"x,y", then a line break, then "b":1}, with the quoted comma left
                // alone.
                sData2 = ReplaceOutsideStrings(sData2, ',', ",\r\n");
                sData2 = ReplaceOutsideStrings(sData2, '{', "\r\n{\r\n");
                Tracer.Trace("[SERIALIZATION]\r\nAfter remake:\r\n" + sData2);
                AlbumOrderData newData2 = s.Deserialize<AlbumOrderData>(sData2);

                Tracer.Trace("[SERIALIZATION]\r\nDesirailized AlbumOrderData. Order Number is " + newData2.OrderData.Number);
            }
            catch (Exception e)
            {
                Tracer.Trace("[SERIALIZATION]\r\nError:\r\n" + e.ToString());
            }

            // Removes a page and then duplicates one on the album that is currently open.
            ObdeVan.Config.ClickedRemovePage();
            ObdeVan.Config.ClickedDuplicatePage();
            // After init, the steps are checked in sequence as 1, then 5, then 10. A step that
            // moves CurrentStep on lets the next check run in the same pass, so 1 can lead to 5
            // and then to 10.
            ObdeVan.FirstTime.FirstTimeInit_Init();
            if (!ObdeVan.FirstTime.WasInit)
            {
                if (ObdeVan.FirstTime.CurrentStep == ObdeVan.FirstTime.ERROR_STEP)
                {

                }

                if (ObdeVan.FirstTime.CurrentStep == 1)
                {
                    
                    // Language texts are looked up by number; the strings are read but not used
                    // afterwards.
                    string acquiring = ObdeVan.GetLangText(20001);
                    string firstTime = ObdeVan.GetLangText(20014);
                    string userFound = ObdeVan.GetLangText(1083);

                    // The codes are tried in order. An empty entry is skipped without any call.
                    string[] codes = new string[] { "999999", "", "1001", "NA1" };

                    int counter = 0;

                    // Trace: "999999" is tried first. If the step is still 1, counter 1 skips "",
                    // counter 2 tries "1001" and counter 3 tries "NA1". Counter 4 reaches
                    // codes.Length, so the message is printed and the loop is left. The counter is
                    // tested before the while condition is checked again.
                    while (ObdeVan.FirstTime.CurrentStep == 1)
                    {
                        if (codes[counter] == string.Empty)
                        {

                        }
                        else
                        {
                            ObdeVan.FirstTime.FirstTimeInit_Step1(codes[counter]);
                            if (ObdeVan.FirstTime.CurrentStep == 1)
                            {
                            }
                            else if (ObdeVan.FirstTime.CurrentStep == ObdeVan.FirstTime.ERROR_STEP)
                            {

                            }

                        }
                        counter++;

                        if (counter >= codes.Length)
                        {
                            MessageBox.Show("First Time init: No user found");
                            break;
                        }

                    }

                }

                if (ObdeVan.FirstTime.CurrentStep == 5)
                {
                    string downloadComplete = ObdeVan.GetLangText(52106);
                    if (ObdeVan.FirstTime.FirstTimeInit_Step5() == false)
                    {

                    }
                    // Waits for the step-5 download to finish before reading its result.
                    while (ObdeVan.ThreadProc.CurrentState != ObdeVan.ThreadProc.Status.FINISHED)
                        System.Threading.Thread.Sleep(100);
                    // The result is unboxed to bool, so the cast throws if GetResult returns null
                    // or any other type.
                    if ((bool)ObdeVan.ThreadProc.GetResult() == false)
                    {

                    }
                }

                if (ObdeVan.FirstTime.CurrentStep == 10)
                    ObdeVan.FirstTime.FirstTimeInit_Finish();
            }

            // The path starts with a full type name rather than an instance chain, so a static
            // property is read here.
            ElmeFen.RunStringMethod("TelbeLia.Utilities.AlbumMakerUpdateManager|CanCheckForUpdates", null, ref outtxt, ref info, ref infonum);

            byte[] buffer = new byte[]{};
			// The image bytes are first fetched into buffer by name through ElmeFen. The direct
			// call below then replaces buffer, and it is that second result which gets written
			// out.
			ElmeFen.RunArrayByteMethod(
				"ObdeVan.ObdeVan:GetCustomUIImageByMacName",
				new object[] 
				{ 
				 	"MainScreen_AlbumButtons_AddPage_normal.PNG", 
				},
				ref buffer, ref info, ref infonum );
            buffer =
            ObdeVan.GetCustomUIImageByMacName("MainScreen_AlbumButtons_AddPage_normal.PNG");
            // Overwrites strTestImage with the image bytes; WriteAllBytes throws if buffer is
            // null.
            File.WriteAllBytes(strTestImage, buffer);

            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OpenAlbum("60V0AT81");

            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            ObdeVan.Config.CommonData.Page1 = 5;
            ObdeVan.Config.ClickedSaveAsTemplate();

            // Read before PrepareForNewAlbum runs below, so it reflects whatever state the
            // new-album control already had.
            bool cAdvToThird = ObdeVan.Config.NewAlbumCtrl.CanAdvanceToThirdStage;

            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:PrepareForNewAlbum", null, ref outtxt, ref info, ref infonum);
            bool cAdvToSeccond = ObdeVan.Config.NewAlbumCtrl.CanAdvanceToSecondStage;
            ObdeVan.Config.OpenAlbum("QHSJ1RJW");
            // CanAdvanceToSecondStage is read once before SetAlbumTypeByIndex(0) and twice after
            // it.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanAdvanceToSecondStage", null, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:SetAlbumTypeByIndex",
                new object[] { 0 }, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanAdvanceToSecondStage", null, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanAdvanceToSecondStage", null, ref outtxt, ref info, ref infonum);

            // This value is replaced by RecommendedPages a few lines further down.
            ObdeVan.Config.NewAlbumCtrl.DesiredPages = 50;
            // The setter is called under set_AlbumUserDescription, which is the accessor method
            // name of the property.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:set_AlbumUserDescription",
                new object[]{ "My Album" }, ref outtxt, ref info, ref infonum);
            // Queues 100 paths: UserImage0.jpg to UserImage49.jpg directly in the upload folder,
            // and the same names in its subfolder "1". With upload folder D:\Data\TempImages, i =
            // 7 gives D:\Data\TempImages\UserImage7.jpg and D:\Data\TempImages\1\UserImage7.jpg.
            for (int i = 0; i < 50; i++)
                ObdeVan.Config.NewAlbumCtrl.ImagesToAdd.Add(strUploadFile + OsUtils.DirSepStr + "UserImage" + i.ToString() + ".jpg");

            for (int i = 0; i < 50; i++)
                ObdeVan.Config.NewAlbumCtrl.ImagesToAdd
                    .Add(strUploadFile + OsUtils.DirSepStr + "1" + OsUtils.DirSepStr + "UserImage" + i.ToString() + ".jpg");
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:SetSortingType",
                new object[]{ 1 }, ref outtxt, ref info, ref infonum);
            // RecommendedPages is read directly at the moment the argument array is built, which
            // happens after the images and the sort type have been set.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:set_DesiredPages",
                new object[] { ObdeVan.Config.NewAlbumCtrl.RecommendedPages }, ref outtxt, ref info, ref infonum);

            bool canCreate = false;
            ElmeFen.RunBoolMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanCreateNewAlbum", null, ref canCreate, ref info, ref infonum);

            // Step 1 leaves its result in outtxt, and that result is kept as code so the new album
            // can be opened after step 2.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:CreateNewAlbum_Step1", null, ref outtxt, ref info, ref infonum);

            string code = outtxt;

            ElmeFen.RunIntMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|SourcePictures|Count", null, ref pictureCount, ref info, ref infonum);

            string folder = string.Empty;
            // The low-resolution folder is read through the path string; each destination file
            // also gets a copy placed there.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|AlbumData|AlbumOrderData|OrderData|LowResLocation", null, ref folder, ref info, ref infonum);

            // For index i, the path strings become SourcePictures[i] and DestinationPictures[i],
            // so i = 3 reads "…|SourcePictures[3]". Each source is copied to its destination,
            // overwriting any file already there, and the destination is then copied into the
            // low-resolution folder under the same file name.
            for (int i = 0; i < pictureCount; i++)
            {
                string sourcePath = string.Empty;
                string destPath = string.Empty;
                ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|SourcePictures["+i.ToString()+"]", null, ref sourcePath, ref info, ref infonum);
                ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|DestinationPictures["+i.ToString()+"]", null, ref destPath, ref info, ref infonum);
                
                // A failed copy is caught per picture, so the remaining pictures are still copied.
                try
                {
                    File.Copy(sourcePath, destPath, true);
                    string fileName = Path.GetFileName(destPath);
                    string pathe = Path.Combine(folder, fileName);
                    File.Copy(destPath, pathe, true);
                    
                }
                catch (Exception e ) 
                {
                    string error = e.Message;
                    // After a failure the destination path is read again into outtxt.
                    ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|DestinationPictures["+i.ToString()+"]", null, ref outtxt, ref info, ref infonum);
                }
            }
            
            // Step 2 runs only after every picture has gone through the copy loop.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:CreateNewAlbum_Step2", null, ref outtxt, ref info, ref infonum);

            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OpenAlbum(code);

            ObdeVan.Config.OpenAlbum("60V0AT7V");
            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            // The upload choice is set before the payment call, the response check and
            // CreateOrder.
            ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("4_SelectedOrderUpload", true);
            ObdeVan.Config.OrderAlbumCtrl.StartFTPPayment();
            ObdeVan.Config.OrderAlbumCtrl.CheckFTPResponce();
            ObdeVan.Config.OrderAlbumCtrl.CreateOrder();

            // Formats a fixed amount; the returned value is not kept.
            ObdeVan.Config.ToPrice(254500.66);

            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:PrepareForNewAlbum", null, ref outtxt, ref info, ref infonum);
            bool canA = ObdeVan.Config.NewAlbumCtrl.CanAdvanceToSecondStage;
            ObdeVan.Config.NewAlbumCtrl.SelectAlbumCoverByIndex(0);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanAdvanceToSecondStage", null, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:SetAlbumTypeByIndex",
                new object[] { 0 }, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanAdvanceToSecondStage", null, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanAdvanceToSecondStage", null, ref outtxt, ref info, ref infonum);

            ObdeVan.Config.NewAlbumCtrl.DesiredPages = 50;
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:set_AlbumUserDescription",
                new object[]{ "My Album" }, ref outtxt, ref info, ref infonum);
            for (int i = 0; i < 50; i++)
                ObdeVan.Config.NewAlbumCtrl.ImagesToAdd.Add(strUploadFile + OsUtils.DirSepStr + "UserImage" + i.ToString() + ".jpg");

            for (int i = 0; i < 50; i++)
                ObdeVan.Config.NewAlbumCtrl.ImagesToAdd.Add(
                    strUploadFile + OsUtils.DirSepStr + "1" + OsUtils.DirSepStr + "UserImage" + i.ToString() + ".jpg");
            // This second new-album run differs from the first: cover 0 is selected both directly
            // and through the path string, sorting type 2 is used, and sort index 0 is selected
            // before the page count is set.
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:SelectAlbumCoverByIndex",
                new object[] { 0 }, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:SetSortingType",
                new object[] { 2 }, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:SetSortSelectedIndex",
                new object[] { 0 }, ref outtxt, ref info, ref infonum);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:set_DesiredPages",
                new object[] { ObdeVan.Config.NewAlbumCtrl.RecommendedPages }, ref outtxt, ref info, ref infonum);

            canCreate = false;
            ElmeFen.RunBoolMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|CanCreateNewAlbum", null, ref canCreate, ref info, ref infonum);

            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:CreateNewAlbum_Step1", null, ref outtxt, ref info, ref infonum);

            // Replaces the earlier album code with the one from this run's step 1.
            code = outtxt;

            ElmeFen.RunIntMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|SourcePictures|Count", null, ref pictureCount, ref info, ref infonum);

            folder = string.Empty;
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|AlbumData|AlbumOrderData|OrderData|LowResLocation", null, ref folder, ref info, ref infonum);

            for (int i = 0; i < pictureCount; i++)
            {
                string sourcePath = string.Empty;
                string destPath = string.Empty;
                ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|SourcePictures["+i.ToString()+"]", null, ref sourcePath, ref info, ref infonum);
                ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|DestinationPictures["+i.ToString()+"]", null, ref destPath, ref info, ref infonum);
                
                try
                {
                    File.Copy(sourcePath, destPath, true);
                    string fileName = Path.GetFileName(destPath);
                    string pathe = Path.Combine(folder, fileName);
                    File.Copy(destPath, pathe, true);
                    
                }
                catch (Exception e ) 
                {
                    string error = e.Message;
                    ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl|DestinationPictures["+i.ToString()+"]", null, ref outtxt, ref info, ref infonum);
                }
            }
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|NewAlbumCtrl:CreateNewAlbum_Step2", null, ref outtxt, ref info, ref infonum);

            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OpenAlbum(code);

            ObdeVan.Config.OpenAlbum("7H99BRHL");
            ObdeVan.Config.ClickedShowFlashPreview(Path.Combine(strTemporary, "Flash_Preview_Test"));
            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            // Sets a pickup order on the first entry past index 0, with upload and credit payment
            // and 6 copies. StartFTPPayment runs twice here, once through the path string and once
            // directly.
            ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("5_UserSelectedShipment", false);
            ObdeVan.Config.OrderAlbumCtrl.SetIntProp("5_PickupSelectedIndex", 1);
            ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("4_SelectedOrderUpload", true);
            ObdeVan.Config.OrderAlbumCtrl.SelectedCreditPayment = true;
            ObdeVan.Config.OrderAlbumCtrl.SetIntProp("3_Copies", 6);
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|OrderAlbumCtrl:StartFTPPayment", null, ref outtxt, ref info, ref infonum);
            ObdeVan.Config.OrderAlbumCtrl.StartFTPPayment();
            ObdeVan.Config.OrderAlbumCtrl.CheckFTPResponce();
            ObdeVan.Config.OrderAlbumCtrl.Refresh();
            // CreateOrder's return value is kept in code, replacing the album code.
            code = ObdeVan.Config.OrderAlbumCtrl.CreateOrder();

            // The backup goes to bck.obf in the current directory. The same order is then set up
            // again, without the copies setting and with a preview shown before CreateOrder.
            ObdeVan.Config.BackupRestore.BackupOrder("bck.obf");
            ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering();
            ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("5_UserSelectedShipment", false);
            ObdeVan.Config.OrderAlbumCtrl.SetIntProp("5_PickupSelectedIndex", 1);
            ObdeVan.Config.OrderAlbumCtrl.SetBoolProp("4_SelectedOrderUpload", true);
            ObdeVan.Config.OrderAlbumCtrl.SelectedCreditPayment = true;
            ElmeFen.RunStringMethod("ObdeVan.ObdeVan|Config|OrderAlbumCtrl:StartFTPPayment", null, ref outtxt, ref info, ref infonum);
            ObdeVan.Config.OrderAlbumCtrl.CheckFTPResponce();
            ObdeVan.Config.ClickedShowFlashPreview(Path.Combine(strTemporary, "Flash_Preview_Test"));
            code = ObdeVan.Config.OrderAlbumCtrl.CreateOrder();

            // The reorder runs on the album that is still open from the previous orders.
            ObdeVan.Config.ReorderAlbumCtrl.PrepareForReorder();
            string frr = ObdeVan.Config.ReorderAlbumCtrl.ReOrderAlbum();

            ObdeVan.Config.RefreshAlbumOrderList();
            // Add-page preparation comes first, then template filter 0 and template 0 are chosen,
            // and DoAddPage adds the page.
            ObdeVan.Config.PrepareForAddPage();
            ObdeVan.Config.AddPageTemplate.SelectTemplateFilter(0);
            ObdeVan.Config.ClickedAddPageSelectTemplate(0);
            ObdeVan.Config.DoAddPage();
            
            ObdeVan.Config.OpenAlbum("7H99BRH4");
            ObdeVan.Config.AddPageTemplate.RefreshTemplateList();
            // The content package path is Temporary\Versions\Add_Content.oac under the chosen
            // folder.
            ObdeVan.Config.AddContentCtrl.UpdateContent(Path.Combine(strTemporary, "Versions", "Add_Content.oac"));
            // Unlike the earlier waits, this one compares with <, so any state ordered at or after
            // FINISHED ends it. It polls every 500 ms.
            while (ObdeVan.ThreadProc.CurrentState < ObdeVan.ThreadProc.Status.FINISHED)
			{
				System.Threading.Thread.Sleep(500);
			}

			ObdeVan.Config.RefreshAlbumOrderList();
			ObdeVan.Config.OpenAlbum("7H99BRH3");
			ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering ();
			// Upload and comment are written straight into UIProperties by key rather than through
			// SetBoolProp or the typed properties.
			ObdeVan.Config.OrderAlbumCtrl.UIProperties["4_SelectedOrderUpload"] = false;
			ObdeVan.Config.OrderAlbumCtrl.UIProperties["3_Comments"] = "This is my comment";
			ObdeVan.Config.OrderAlbumCtrl.CreateOrder ();
			ObdeVan.Config.OpenAlbum("7H99BRGN");
			ObdeVan.Config.OrderAlbumCtrl.PrepareForOrdering ();
			ObdeVan.Config.OrderAlbumCtrl.UIProperties["4_SelectedOrderUpload"] = false;
			ObdeVan.Config.OrderAlbumCtrl.UIProperties["3_Comments"] = "This is my comment";
			ObdeVan.Config.OrderAlbumCtrl.CreateOrder ();
			// CreateOrder is called twice in a row on the same album, and the tracer's last error
			// is printed afterwards.
			ObdeVan.Config.OrderAlbumCtrl.CreateOrder();
			MessageBox.Show(Tracer.GetLastError());
            // Prints the upload zip path once here and again after another album is opened, so the
            // two values can be compared.
            MessageBox.Show("First time zip check: " + ObdeVan.Config.CommonData.AlbumOrderData.UploadZipLocalFilePath);
            ObdeVan.Config.RefreshAlbumOrderList();
            ObdeVan.Config.OpenAlbum("7H99BRGC");
            MessageBox.Show("Another time zip check: " + ObdeVan.Config.CommonData.AlbumOrderData.UploadZipLocalFilePath);
        }

        /// <summary>
        /// Walks the text once, keeping track of whether it is inside a double-quoted string.
        /// Outside strings, each token character is replaced; every other character is copied
        /// unchanged. Empty input gives an empty result.
        /// </summary>
        private static string ReplaceOutsideStrings(string json, char token, string replacement)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool inString = false;
            bool escaped = false;
            foreach (char c in json)
            {
                // Inside a string every character is copied as it is, even the token.
                if (inString)
                {
                    sb.Append(c);
                    // escaped lasts for one character only. In \\" the first backslash sets it,
                    // the second clears it, and the quote then ends the string. In \" the quote is
                    // taken as escaped and the string continues.
                    if (escaped) escaped = false;
                    else if (c == '\\') escaped = true;
                    else if (c == '"') inString = false;
                }
                else if (c == token)
                {
                    sb.Append(replacement);
                }
                else
                {
                    // An opening quote outside a string is copied and switches on string mode.
                    if (c == '"') inString = true;
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        // The driver runs as a console program with nobody to click: its messages go to the console and its questions are answered Yes.
        static class MessageBox
        {
            /// <summary>
            /// As a nested type, this MessageBox hides System.Windows.Forms.MessageBox everywhere
            /// inside MainClass. An empty caption prints the text alone; otherwise the caption
            /// comes first, followed by a colon. YesNo returns Yes and every other button set
            /// returns OK. The icon is ignored.
            /// </summary>
            public static DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
            {
                Console.WriteLine((caption == "" ? "" : caption + ": ") + text);
                return buttons == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
            }
        }
    }
}
