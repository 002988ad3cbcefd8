/*
 * Runs as an updater window for one vendor-specific build of an anchor design product, chosen by
 * the index in Herstellerspezific_Nr. Window_anpassen fills four parallel tables and reads that
 * index to set the title, icon, visible logo and the msiexec uninstall arguments. BT_Update_Click
 * checks the registry install folder, refuses while the product's process runs, downloads the new
 * MSI, then uninstalls the old version, polls the file system until the exe disappears, and
 * installs the new MSI. Install, uninstall and close buttons act separately. The whole flow shares
 * the fields set in the constructor, so Window_anpassen must run before any button handler.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Threading.Tasks;

namespace SpezificUpdateApp
{
    public partial class MainWindow : Window
    {
        private string[] Manufacturers;                 // Array mit den Namen der Hersteller
        private string Manufacturer;                    // Die Variable Manufacturer enthält den Bauteilhersteller
        /// <summary>
        /// Index into all four tables and the logo switch; entries 0 and 2 to 9 are filled, while
        /// entry 1 holds empty strings and has no case in the switch.
        /// </summary>
        public int Herstellerspezific_Nr;               // 0 für DraveRex-Version, sonst kundenspezifische Version
        /// <summary>
        /// Read from the registry only when the index is 0; otherwise it keeps its default 0, which
        /// matches no case in the licence switch and neither floating check.
        /// </summary>
        public int Lic_Art;                             // Lizenzart aus der Registry
        /// <summary>
        /// Always ends as "de-DE" or "en-US"; every language choice in this class compares against
        /// "de-DE" only.
        /// </summary>
        private string Sprache;                         // Die Sprache wird vom Betriebssystem ermittelt.

        /// <summary>
        /// Parallel to Manufacturers: the same index selects the process and exe name, the MSI file
        /// name and the window title of one product.
        /// </summary>
        private string[] ExeFilenames;                  // Array mit den Programmnamen
        private string[] MSI_names;                     // Array mit den installierten Msi_Namen
        private string[] Titles;                        // Array mit den Softwarebezeichnungenn

        private string ExeFilename;                    // Programmname, zu starten
        private string MSI_name;                       // Programmname des Updates
        /// <summary>
        /// Set only inside the switch in Window_anpassen, so an index without a case leaves it
        /// unset.
        /// </summary>
        private string Deinstall_Arguments;            // Argumente für die MSI-Deinstallation
        public MainWindow()
        {
            // Must run first, because Window_anpassen writes to the named controls created here.
            InitializeComponent();
            Window_anpassen();
        }

        private void Window_anpassen()
        {
            // Twenty slots each, but only 0 to 9 are filled, so higher indexes yield null entries.
            Manufacturers = new string[20];
            ExeFilenames = new string[20];
            MSI_names = new string[20];
            Titles = new string[20];

            // Die Sprache wird vom Betriebssystem ermittelt.
            Sprache = System.Globalization.CultureInfo.InstalledUICulture.ToString();
            // Uses the culture of the installed OS, not the user's current UI culture. For example
            // "de-CH" becomes "de-DE", while "de-BE" and "fr-FR" fall through to "en-US".
            if (Sprache == "de-DE" || Sprache == "de" || Sprache == "de-AT" || Sprache == "de-LI" || Sprache == "de-LU" || Sprache == "de-CH")
                Sprache = "de-DE";
            else
                Sprache = "en-US";

            // Fixed to 5 here, so the constructor takes entry 5 of every table and the case 5 logo
            // and uninstall arguments.
            Herstellerspezific_Nr = 5;
            SetManufacturerDaten();

            // All logo images start hidden; the switch below then shows only the one for the
            // current index.
            Img_H0.Visibility = Visibility.Hidden;
            Img_H2.Visibility = Visibility.Hidden;
            Img_H3.Visibility = Visibility.Hidden;
            Img_H4.Visibility = Visibility.Hidden;
            Img_H5.Visibility = Visibility.Hidden;
            Img_H6.Visibility = Visibility.Hidden;
            Img_H7.Visibility = Visibility.Hidden;
            Img_H8.Visibility = Visibility.Hidden;
            Img_H9.Visibility = Visibility.Hidden;

            // The tables must be filled by SetManufacturerDaten before these lookups, or every
            // value would be null.
            Manufacturer = Manufacturers[Herstellerspezific_Nr];
            ExeFilename = ExeFilenames[Herstellerspezific_Nr];
            MSI_name = MSI_names[Herstellerspezific_Nr];
            // Title here is the Window caption, not a field of this class.
            Title = Titles[Herstellerspezific_Nr];

            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            // Default icon, kept when the switch has no case for the index.
            logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/DraveRexLogo_64x64.png");
            switch (Herstellerspezific_Nr)
            {
                case 0:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/DraveRexLogo_64x64.png");
                    Img_H0.Visibility = Visibility.Visible;
                    // msiexec uninstall of the given product code with a progress bar and no user
                    // prompts.
                    Deinstall_Arguments = "/passive /x {87B1F59F-73BB-4866-B319-D2BD900B0D00}";
                    break;
                case 2:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/RenmebexLogo_transparent.png");
                    Img_H2.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {E763A3BE-E865-4C11-B31F-8E716544F507}";
                    break;
                case 3:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/GarnonexLogo.png");
                    Img_H3.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {6E5CD1FF-EAE5-453C-ACDD-51EB51908080}";
                    break;
                case 4:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/SELRANEX_Logo_Rechteck.png");
                    Img_H4.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {06B18BA7-4631-401B-89EA-A4E8951174DC}";
                    break;
                case 5:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/ATCLogo_Rechteck.png");
                    Img_H5.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {A83E6060-3F7D-493A-94A0-E0631BC2C240}";
                    break;
                case 6:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/PellenexLogo_klein.png");
                    Img_H6.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {DC8EF0A0-A656-4F14-A5A3-592AE1776FD5}";
                    break;
                case 7:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/afos_icon_64x64.jpg");
                    Img_H7.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {6C3403A7-6FAF-491F-82A0-146024EF087A}";
                    break;
                case 8:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/DRAVATO_Logo_Rechteck.png");
                    Img_H8.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {FD27C51C-96BF-4F8B-BF63-B9CF4CF1CE67}";
                    break;
                case 9:
                    logo.UriSource = new Uri("pack://application:,,,/HerstellerLogo/Talnolin_Logo_rechteck.png");
                    Img_H9.Visibility = Visibility.Visible;
                    Deinstall_Arguments = "/passive /x {6D38490A-FEEA-492D-8642-BC9A8ADCC245}";
                    break;
            }
            // Ends the BitmapImage initialization so the UriSource chosen above takes effect
            // before the image is used as the window icon.
            logo.EndInit();
            this.Icon = logo;


            // English text first, replaced by the German text when Sprache is "de-DE".
            TB_1.Text = "Please exit the application. Only then you can start the update.";
            BT_close.Content = "Cancel";
            if (Sprache == "de-DE")
            {
                TB_1.Text = "Bitte schließen Sie die Anwendung. Erst dann starten Sie das Update.";
                BT_close.Content = "Abbrechen";
            }
        }
        /// <summary>
        /// Fills slots 0 to 9 of the four tables by product index; entry 1 is blank in each table.
        /// </summary>
        private void SetManufacturerDaten()
        {
            Manufacturers[0] = "DraveRexAnchorProfi";
            Manufacturers[1] = "";
            Manufacturers[2] = "Renmebex";
            Manufacturers[3] = "Garnonex";
            Manufacturers[4] = "SELRANEX";
            Manufacturers[5] = "ATC";
            Manufacturers[6] = "Pellenex";
            Manufacturers[7] = "Calvotia";
            Manufacturers[8] = "DRAVATO";
            Manufacturers[9] = "Talnolin";

            ExeFilenames[0] = "DraveRexBemessung";
            ExeFilenames[1] = "";
            ExeFilenames[2] = "RenmebexFixPro";
            ExeFilenames[3] = "GarnonexStudCalcPro";
            ExeFilenames[4] = "SELRANEX_Fastening";
            ExeFilenames[5] = "ProAnchorDesign";
            ExeFilenames[6] = "SK_AnchorDesign";
            ExeFilenames[7] = "AFOS";
            ExeFilenames[8] = "DesignIt";
            ExeFilenames[9] = "AnchorDesignPro";

            MSI_names[0] = "DraveRexAP_Setup_FixUser.msi";
            MSI_names[1] = "";
            MSI_names[2] = "RenmebexFixPro.msi";
            MSI_names[3] = "GarnonexSetup_EN.msi";
            MSI_names[4] = "SELRANEXFastening.msi";
            MSI_names[5] = "ProAnchorDesign.msi";
            MSI_names[6] = "SK_AnchorDesign.msi"; 
            MSI_names[7] = "CalvotiaAFOS.msi"; 
            MSI_names[8] = "DRAVATODesignIt.msi";
            MSI_names[9] = "AnchorDesignPro.msi";

            Titles[0] = "Dr. Li Anchor Profi";
            Titles[1] = "";
            Titles[2] = "Renmebex FixPro";
            Titles[3] = "Garnonex StudCalc-Pro";
            Titles[4] = "SELRANEX Fastening";
            Titles[5] = "ATC Pro Anchor Design";
            Titles[6] = "SK Anchor Design";
            Titles[7] = "Calvotia AFOS";
            Titles[8] = "DRAVATO DesignIt";
            Titles[9] = "Talnolin Anchor DesignPro";
        }
        private void BT_Install_Click(object sender, RoutedEventArgs e)
        {
            // Installs without uninstalling or waiting first, and reports nothing back.
            ProcessStartInfo ProcStI = new ProcessStartInfo();  // ist gerade keine Installation vorhanden? Dann installiere einfach
            ProcStI.CreateNoWindow = true;
            ProcStI.UseShellExecute = false;

            // Found by name on the search path; /qb runs the installer with a basic progress UI.
            ProcStI.FileName = "MSIExec";
            // Eine spezifische Installation
            if (Herstellerspezific_Nr == 7)
                ProcStI.Arguments = @"/i D:\Projekt_Calvotia\Calvotia_Setup_Archiv\AFOS_Setup103_20201214\CalvotiaAFOS.msi /qb";
            else    // sonst das Setup, das das Update heruntergeladen hat
                ProcStI.Arguments = "/i \"" + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Manufacturer + "\\" + MSI_name + "\" /qb";

            // Fire and forget: the handler neither waits for msiexec nor checks its exit code.
            Process.Start(ProcStI);

        }


        /// <summary>
        /// Starts msiexec with the stored uninstall arguments and returns at once without checking
        /// the result.
        /// </summary>
        private void BT_Deinstall_Click(object sender, RoutedEventArgs e)
        {
            ProcessStartInfo ProcStart = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false
            };
            ProcStart.FileName = "MSIExec";
            ProcStart.Arguments = Deinstall_Arguments;

            Process.Start(ProcStart);
        }

        /// <summary>
        /// async void so the polling loops can await Task.Delay without blocking the UI thread;
        /// each await resumes on the UI thread, so the TB_1 and button updates inside the loops are
        /// allowed.
        /// </summary>
        private async void BT_Update_Click(object sender, RoutedEventArgs e)
        {
            string err_str;
            bool software_install;

            RegistryKey rk;

            // Reads HKLM\SOFTWARE\<Manufacturer>, or a fixed key name for index 0; rk is null when
            // that key is missing.
            if (Herstellerspezific_Nr != 0)
                rk = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey(Manufacturer);
            else
                rk = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Dr. Li Anchor Profi");
            // The null-conditional calls give a null InstallPath when either the key or the value
            // is absent.
            string InstallPath = rk?.GetValue("Path_InstallFolder")?.ToString();
            if (Herstellerspezific_Nr == 0 && rk != null)
                Lic_Art = (Int32)rk.GetValue("LIC_Typ");


            ProcessStartInfo ProcStI = new ProcessStartInfo();
            ProcStI.CreateNoWindow = true;
            ProcStI.UseShellExecute = false;

            string filename = "MSIExec";
            ProcStI.FileName = filename;

            // Plain concatenation with no separator, so the registry value must end in a
            // backslash, e.g. "C:\App\" + "ProAnchorDesign" + ".exe".
            string exe_path = InstallPath + ExeFilename + ".exe";

            // Prepared now and started only after the download and the licence-file copy have
            // finished.
            ProcStI.Arguments = Deinstall_Arguments;


            // The null check comes first so a missing key never turns into a File.Exists check on
            // ".exe" alone.
            software_install = InstallPath != null && File.Exists(exe_path);

            // Hier prüfen, ob die Software installiert ist, wenn nicht, dann nicht weitermachen.
            if (!software_install)
            {
                err_str = "This software is not installed in this PC.";
                if (Sprache == "de-DE")
                    err_str = "Die Software ist in diesem PC nicht installiert.";

                MessageBox.Show(err_str, "Info", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Prüfe ob die Applikation gestartet ist, wenn ja beenden lassen.
            if (Process.GetProcessesByName(ExeFilename).Length > 0)
            {
                // GetProcessesByName takes the name without ".exe", which matches the form of
                // ExeFilename; the user must close the program and click again.
                TB_1.Foreground = Brushes.Red;
                TB_1.Text = "Please exit the application. Only then you can start the update.";

                if (Sprache == "de-DE")
                    TB_1.Text = "Bitte schließen Sie die Anwendung. Erst dann starten Sie das Update.";
                return;
            }

            TB_1.Text = "Update start . . .";
            TB_1.Foreground = Brushes.Black;
            // Forces a layout pass so the new text is laid out before the long work starts.
            this.UpdateLayout();

            // Base URL for the vendor builds; index 0 switches to its own folder below.
            string MsiPfad = "https://downloads.example/KundenSpezific/SpezificMsiFile/";

            // Unterschiedliche Aufgaben für DraveRex-Produkte gegenüber spezifische Produkte
            if (Herstellerspezific_Nr == 0)
            {
                MsiPfad = "https://downloads.example/DraveRexSoftware/DraveRexMsiFile/";
                string Lic_Name_Fest = "DraveRex_Licence_FixUser.lic";
                string Lic_Name_ACI = "DraveRex_ACI_Fix.lic";
                string Lic_Name_FestR = "DraveRex_Licence_FixR.lic";
                string Lic_Name_ACI_R = "DraveRex_ACI_FixR.lic";

                string LicPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dr. Li Anchor Profi\\";

                // Picks the MSI variant from the licence type and the licence files present; a
                // value matching no case keeps the table name for index 0.
                switch (Lic_Art)
                {
                    // Fixed licence: prefers the first licence file, falls back to the second, and
                    // stops with a message when neither exists.
                    case 168:  // feste Lizenz
                        if (File.Exists(LicPath + Lic_Name_Fest))
                            MSI_name = "DraveRexAP_Setup_FixUser.msi";
                        else
                        {
                            if (File.Exists(LicPath + Lic_Name_ACI))
                                MSI_name = "DraveRexAP_Setup_Fix_ACI.msi";
                            else
                            {
                                ShowInvalidLicence(this);
                                return;
                            }
                        }
                        break;

                    case 668:  // floating
                        MSI_name = "DraveRexAP_Setup_ConUser.msi";
                        break;

                    case 6801:  // feste Lizenz
                        if (File.Exists(LicPath + Lic_Name_FestR))
                            MSI_name = "DraveRexAP_Setup_FixR.msi";
                        else
                        {
                            if (File.Exists(LicPath + Lic_Name_ACI_R))
                                MSI_name = "DraveRexAP_Setup_FixR_ACI.msi";
                            else
                            {
                                ShowInvalidLicence(this);
                                return;
                            }
                        }
                        break;

                    case 6802:  // floating
                        MSI_name = "DraveRexAP_Setup_ConR.msi";
                        break;
                }
            }

            // URL and local name both end in MSI_name, so the file is saved under the same name it
            // has on the server.
            string MsiDownloadPfad = MsiPfad + MSI_name;

            // Downloads go into CommonApplicationData\<Manufacturer>; this folder is not created
            // here, so a missing folder makes the download fail into the catch below.
            string ActPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Manufacturer;
            string targetPath = ActPath + "\\" + MSI_name;

            // Das neue Setup herunterladen; bis zum Ende kein zweites Update starten
            BT_Update.IsEnabled = false;
            // The button stays disabled from here until one of the error paths enables it again;
            // on success it is only hidden.
            try
            {
                // These settings are process-wide in ServicePointManager and stay in effect for
                // every later request.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                using (WebClient wc = new WebClient())
                {
                    // Gives the system proxy the logged-on user's credentials, while the server
                    // itself gets an empty NetworkCredential.
                    wc.Proxy.Credentials = CredentialCache.DefaultCredentials;
                    wc.Credentials = new NetworkCredential();
                    // Awaited, so the uninstall below starts only after the whole file has been
                    // written.
                    await wc.DownloadFileTaskAsync(new Uri(MsiDownloadPfad), targetPath);
                }
            }
            catch (Exception)
            {
                // Any exception counts as a failed download; the old version is still installed at
                // this point because the uninstall has not started.
                err_str = "Download of the new version was not seccessful. Please check the internet connection.";
                if (Sprache == "de-DE")
                    err_str = "Die neue Version konnte nicht heruntergeladen werden. Bitte prüfen Sie die Internetverbindung.";

                TB_1.Text = err_str;
                BT_Update.IsEnabled = true;

                MessageBox.Show(this, err_str, "Software Update", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // kopiere die Lizenzpfadeinstellungen (bei Floating Lizenzen)
            if (Herstellerspezific_Nr == 0)
            {
                // Only the two codes marked floating in the switch above keep a Lic_Path.txt; it
                // is copied out of InstallPath so it is kept while the package is removed and
                // reinstalled.
                if (Lic_Art == 668 | Lic_Art == 6802)
                {
                    string source_path = InstallPath + "Lic_Path.txt";
                    string target_path = ActPath + "\\Lic_Path.txt";

                    // Overwrites any older copy in ActPath; a missing source file throws here and
                    // ends the handler before the uninstall.
                    File.Copy(source_path, target_path, true);
                }
            }

            // Starts the uninstall; success is judged only by the exe file disappearing, not by
            // msiexec's exit code.
            Process.Start(ProcStI);
            software_install = true;

            // Elapsed time counted in 200 ms steps. The check runs after each step, so at step 300
            // timeis is exactly 60000 and the loop goes on; at step 301, or 60200, it gives up.
            int timeis = 0;
            while (software_install)    // De-Installiere
            {
                timeis += 200;
                await Task.Delay(200);
                software_install = File.Exists(exe_path);
                // Returns with the old version possibly still installed and the downloaded MSI
                // left in ActPath.
                if (timeis > 60000 && software_install)
                {
                    ShowUninstallTooLate(this);
                    return;
                }
            }

            // The file was already awaited, so this normally passes at the first 200 ms step; the
            // 10000 ms limit allows 50 steps.
            software_install = false;
            timeis = 0;
            while (!software_install)    // Warte, bis die Msi-Datei auf dem PC ist.
            {
                timeis += 200;
                await Task.Delay(200);
                software_install = File.Exists(targetPath);
                if (timeis > 10000 && !software_install)
                {
                    ShowNoDownload(this);
                    return;
                }
            }

            // Installs the downloaded file from its full quoted path, since ActPath can contain
            // spaces.
            ProcessStartInfo ProcStrt = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = filename,
                Arguments = "/i \"" + targetPath + "\" /qb"
            };
            Process.Start(ProcStrt);

            // Waits up to about 60 s for the exe to reappear at the same path; the new package
            // must install into the same folder for this to succeed.
            software_install = false;
            timeis = 0;
            while (!software_install)    // Warte, bis die Installation abgeschlossen ist
            {
                timeis += 200;
                await Task.Delay(200);
                software_install = File.Exists(exe_path);
                // On timeout the MSI is kept in ActPath so the user can run it by hand, as
                // ShowManualInstall explains.
                if (timeis > 60000 && !software_install)
                {
                    ShowManualInstall(this, targetPath, ActPath);
                    return;
                }
            }

            // Alles in Ordnung
            TB_1.Text = "The update is successful. Your software is now up to date.";
            if (Sprache == "de-DE")
            {
                TB_1.Text = "Das Update ist erfolgreich. Ihre Software ist jetzt im neusten Stand.";
            }
            TB_1.Foreground = Brushes.Black;
            // The update button is hidden, not re-enabled, so a finished update cannot be started
            // again from this window.
            BT_Update.Visibility = Visibility.Hidden;

            BT_close.Content = "Close";
            if (Sprache == "de-DE")
                BT_close.Content = "Schließen";

            this.UpdateLayout();

            // kopiere die Lizenzpfadeinstellungen zurück (bei Floating Lizenzen)
            if (Herstellerspezific_Nr == 0)
            {
                // Puts back the file saved at 368 into the new install folder and removes the
                // temporary copy.
                if (Lic_Art == 668 || Lic_Art == 6802)
                {
                    string source_path = InstallPath + "Lic_Path.txt";
                    string target_path = ActPath + "\\Lic_Path.txt";

                    File.Copy(target_path, source_path, true);
                    File.Delete(target_path);
                }
            }

            // Removes the downloaded MSI only on success; every early return after the download
            // leaves it in place.
            File.Delete(targetPath);
        }

        // Lizenzdatei nicht vorhanden
        private void ShowInvalidLicence(Window window)
        {
            // Unlike the other message helpers it leaves BT_Update unchanged, since it runs before
            // the button is disabled.
            string err_str = "Your license file is not valid.";
            string str_txt = "Check license";
            if (Sprache == "de-DE")
            {
                err_str = "Ihre Lizenzdatei ist nicht gültig.";
                str_txt = "Licenz Prüfung";
            }

            MessageBox.Show(window, err_str, str_txt, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            TB_1.Text = err_str;
        }

        // De-Installation dauert zu lange
        private void ShowUninstallTooLate(Window window)
        {
            // Shown when the old exe is still present after the uninstall wait; re-enables the
            // update button so the user can try again.
            string err_str = "The automatic update is canceled.";
            string str_txt = "Warning";

            if (Sprache == "de-DE")
            {
                err_str = "Das automatische Update ist abgebrochen.";
                str_txt = "Warnung";
            }

            MessageBox.Show(window, err_str, str_txt, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            TB_1.Text = err_str;
            TB_1.Foreground = Brushes.Red;
            BT_Update.IsEnabled = true;
        }

        // Dateien müssen manuell installiert werden
        private void ShowManualInstall(Window window, string targetPath, string ActPath)
        {
            // The message contains the full MSI path so the user can find and run the file by
            // hand.
            string err_str = "The automatic update is canceled. Please double click the file '" + targetPath + "' to continue the update. ";
            string str_txt = "Warning";
            string str_txt2 = "";
            if (Sprache == "de-DE")
            {
                err_str = "Das automatische Update ist abgebrochen. Bitte doppelklicken die Datei '" + targetPath + "', um das Update fortzusetzen. ";
                str_txt = "Warnung";
            }

            // Hinweis auf die Lizenzpfadeinstellungen (bei Floating Lizenzen)
            if (Herstellerspezific_Nr == 0)
            {
                // The automatic copy-back of Lic_Path.txt is skipped on this path, so for the
                // floating codes the user is told to copy it back manually.
                if (Lic_Art == 668 | Lic_Art == 6802)
                {
                    string target_path = ActPath + "\\Lic_Path.txt";

                    str_txt2 = "Then copy the file '" + target_path + "' back into the install folder.";
                    if (Sprache == "de-DE")
                    {
                        str_txt2 = "Dann kopieren Sie die Datei '" + target_path + "' zurück in den Installationsordner.";
                    }
                    err_str += str_txt2;
                }
            }

            MessageBox.Show(window, err_str, str_txt, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            TB_1.Text = err_str;
            TB_1.Foreground = Brushes.Red;
            BT_Update.IsEnabled = true;
        }

        // Die Msi-Datei ist nicht angekommen
        private void ShowNoDownload(Window window)
        {
            // Shown when the MSI file is not found in ActPath within the 10 s wait; re-enables the
            // update button.
            string err_str = "The automatic update is canceled. Download of the new version was not seccessful. Please check the internet connection.";
            string str_txt = "Warning";
            if (Sprache == "de-DE")
            {
                err_str = "Das automatische Update ist abgebrochen. Die neue Version konnte nicht heruntergeladen werden. Bitte prüfen Sie die Internetverbindung.";
                str_txt = "Warnung";
            }

            MessageBox.Show(window, err_str, str_txt, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            TB_1.Text = err_str;
            TB_1.Foreground = Brushes.Red;
            BT_Update.IsEnabled = true;
        }

        private void BT_close_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not stop any msiexec process already started by the handlers above.
            this.Close();
        }
    }
}
