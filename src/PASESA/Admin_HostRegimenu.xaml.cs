/*
 * Runs the host registration page, whose controls bind to the owner's shared view data to edit
 * device settings. OK copies the entered passwords into the view data, saves DeviceSetting.bin,
 * then disposes the owner and shuts the application down. Home drops unsaved edits by reloading
 * DeviceSetting.bin, then returns to root sequence (0, 0) and clears the view data. Touch and
 * keyboard handlers work as on the factory page, and the PDF and print check boxes uncheck each
 * other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using PdfSharp.Pdf;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Data;
using SYLADEX;

namespace PASESA
{
    /// <summary>
    /// admin_factory.xaml の相互作用ロジック
    /// </summary>
    public partial class ADMIN_HostRegimenu : PageQualatra, INotifyPropertyChanged
    {
        /// <summary>
        /// Owner page list; each handler checks it for null, and it is the source of the shared
        /// view data.
        /// </summary>
        public GroupPageList groupPageList = null;

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        private static extern IntPtr GetDesktopWindow();

        private bool isTextBoxVisible = true;
        public bool IsTextBoxVisible
        {
            get { return isTextBoxVisible; }
            set { isTextBoxVisible = value; OnPropertyChanged("IsTextBoxVisible"); }
        }


        /// <summary>
        /// Owner must be non-null, since its view data is read here and set as the DataContext.
        /// </summary>
        public ADMIN_HostRegimenu(GroupPageList Owner)
        {
            this.InitializeComponent();
            this.groupPageList = Owner;
            this.DataContext = this.groupPageList.rootSelectCurrViewData;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Clears both password boxes on each Init so earlier entries never show, and gives
        /// HospitalName logical focus.
        /// </summary>
        public override void Init()
        {
            base.Init();
            PASS_TEXTBOX.Text = "";
            PASS_TEXTBOX2.Text = "";
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(HospitalName), HospitalName);
        }

        private void HOME_button_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                // A successful reload replaces the edited settings object with the saved one; if
                // Load fails, the edited settings stay in the view data.
                if (SettingLoader.SettingLoader_DeviceSetting.Load("DeviceSetting.bin") == true)
                {
                    this.groupPageList.rootSelectCurrViewData.curr_DeviceSetting = SettingLoader.SettingLoader_DeviceSetting.GetInstance();
                    this.groupPageList.rootSelectCurrViewData.ResultPropertyChange();
                }

                // Navigation and clearing happen whether or not the reload worked.
                this.groupPageList.SetRootSequence(0, 0);
                this.groupPageList.rootSelectCurrViewData.Clear();
            }
        }
        private void DispRegChange_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
               // Goes to root sequence (3, 1) without saving or reloading the settings.
               this.groupPageList.SetRootSequence(3, 1);
            }
        }
        /// <summary>
        /// Captures the touch to the text box and raises MouseDoubleClick on it, so a tap takes the
        /// same route as a double-click.
        /// </summary>
        private void Text_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            e.TouchDevice.Capture((TextBox)sender);
            TextBox btn = (TextBox)sender;
            // The handler takes MouseButtonEventArgs, so the event is raised with them.
            MouseButtonEventArgs routedEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
            routedEventArgs.RoutedEvent = Control.MouseDoubleClickEvent;
            btn.RaiseEvent(routedEventArgs);
        }
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A missing key gives null and a missing value gives the -1 default; both become -1,
            // which leads to writing 1.
            int isDesktopModeEnabled = (int)(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                                   "EnableDesktopModeAutoInvoke", -1) ?? -1);
            if (isDesktopModeEnabled != 1)
            {
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                            "EnableDesktopModeAutoInvoke", 1);
            }
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\microsoft shared\ink\TabTip.exe");
        }

        /// <summary>
        /// Handling the touch and raising Click makes a tap act as a click on the RippleButton at
        /// touch-down.
        /// </summary>
        private void Button_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            e.TouchDevice.Capture((RippleButton)sender);
            RippleButton btn = (RippleButton)sender;
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(Button.ClickEvent);
            btn.RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// Each password is copied only when its Enable flag is on and its box is not empty; an
        /// empty box keeps the stored text.
        /// </summary>
        private void RegOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.groupPageList != null)
            {
                if (groupPageList.rootSelectCurrViewData != null)
                {
                    if (this.groupPageList.rootSelectCurrViewData.OriginalPasswordEnable && this.PASS_TEXTBOX.Text != "")
                    {
                        this.groupPageList.rootSelectCurrViewData.OriginalPasswordText = this.PASS_TEXTBOX.Text;
                    }
                    if (this.groupPageList.rootSelectCurrViewData.LoginPasswordEnable && this.PASS_TEXTBOX2.Text != "")
                    {
                        this.groupPageList.rootSelectCurrViewData.LoginPasswordText = this.PASS_TEXTBOX2.Text;
                    }
                    // On a successful save the app ends, with the owner disposed before Shutdown;
                    // if Save fails, nothing is shown and the page stays open.
                    if (SettingLoader.SettingLoader_DeviceSetting.Save(SettingLoader.SettingLoader_Base.CAKEY, "DeviceSetting.bin", this.groupPageList.rootSelectCurrViewData.curr_DeviceSetting) == true)
                    {
                        string errStr = string.Format("上記の設定で反映されます。アプリケーションを終了します。");
                        WpfMessageBox.Show("確認", errStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                        groupPageList.Dispose();
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
        }


        private void Softkey_Click(object sender, RoutedEventArgs e)
        {
            int isDesktopModeEnabled = (int)(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                                   "EnableDesktopModeAutoInvoke", -1) ?? -1);
            if (isDesktopModeEnabled != 1)
            {
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\TabletTip\\1.7",
                                                            "EnableDesktopModeAutoInvoke", 1);
            }

            // Toggles the touch keyboard through a fresh COM object for the desktop window, then
            // releases that object at once.
            UIHostNoLaunch tipInvocation = new UIHostNoLaunch();
            (tipInvocation as ITipInvocation).Toggle(GetDesktopWindow());
            Marshal.ReleaseComObject(tipInvocation);
        }

        /// <summary>
        /// COM interface found by its GUID with an IUnknown layout; Toggle takes a window handle.
        /// </summary>
        [ComImport, Guid("37c994e7-432b-4834-a2f7-dce1f13b834b")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface ITipInvocation
        {
            void Toggle(IntPtr hwnd);
        }

        /// <summary>
        /// Checking a box that uses this handler unchecks Doctor_AUTO and Patient_AUTO; an
        /// indeterminate (null) or false state changes nothing.
        /// </summary>
        private void PDFBox_Checked(object sender, RoutedEventArgs e)
        {
            // チェックボックスがチェックされている場合の処理を記述する
            CheckBox checkBox = (CheckBox)sender;
            if (checkBox.IsChecked != null)
            {
                if (checkBox.IsChecked == true)
                {
                    Doctor_AUTO.IsChecked = false;
                    Patient_AUTO.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Checking a box that uses this handler unchecks PDF_AUTO, so with the handler above,
        /// whichever side was checked last wins.
        /// </summary>
        private void PrintBox_Checked(object sender, RoutedEventArgs e)
        {
            // チェックボックスがチェックされている場合の処理を記述する
            CheckBox checkBox = (CheckBox)sender;
            if (checkBox.IsChecked != null)
            {
                if (checkBox.IsChecked == true)
                {
                    PDF_AUTO.IsChecked = false;
                }
            }
        }

    }
}
